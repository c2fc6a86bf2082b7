using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RingRulesTests
{
	[Fact]
	public void AngleDistanceTakesTheShortWayRoundAndSafeZonesUseTheLarger()
	{
		Assert.Equal(20f, RingObjectUtils.AngleDistance(350f, 10f));
		Assert.True(RingObjectUtils.IsTouched(0f, 12f, 10f, 8f));
		Assert.False(RingObjectUtils.IsTouched(0f, 12f, 10.5f, 8f));
		// Sizes 10 and 10 reach 10 degrees; the larger safe zone (5) adds to that, the smaller does not.
		Assert.True(RingObjectUtils.IsTouchedSafe(0f, 10f, 5f, 15f, 10f, 1f));
		Assert.False(RingObjectUtils.IsTouchedSafe(0f, 10f, 5f, 16f, 10f, 1f));
	}
}
