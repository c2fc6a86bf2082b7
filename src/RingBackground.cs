/*
 * Draws the ring's background as a full ellipse with the animated width and colour, and hides it
 * while the base radius is not positive.
 */
using UnityEngine;

public class RingBackground : WidthColorAnimationSupported
{
	[SerializeField]
	private RingSegment BackgroundRing;

	protected override void ApplyNewAnimationParameters()
	{
		BackgroundRing.gameObject.SetActive(ParentRing.GetRadiusValue(RingRadiusType.Base) > 0f);
		BackgroundRing.SetFullEllipse(ActualWidth, ActualColor, false);
	}

	public override void SetSortingOrder(int newOrder)
	{
		BackgroundRing.SortingOrder = newOrder;
	}
}
