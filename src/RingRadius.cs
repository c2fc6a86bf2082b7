/*
 * Applies the animated scale uniformly to x and y, keeping z at one.
 */
using UnityEngine;

public class RingRadius : ScaleAnimationSupported
{
	protected override void ApplyNewAnimationParameters()
	{
		transform.localScale = new Vector3(ActualScale, ActualScale, 1f);
	}
}
