/*
 * Base for ring objects with an animated scale. SetScale records a start and a target. A driver
 * then calls UpdateScaleAnimation with a stage from 0 to 1. Subclasses apply ActualScale in
 * ApplyNewAnimationParameters.
 */
using UnityEngine;

public abstract class ScaleAnimationSupported : RingAttachedObject
{
	protected float actualScale;

	protected float initialScale;
	protected float targetScale;

	public float ActualScale
	{
		get
		{
			return actualScale;
		}
		protected set
		{
			actualScale = value;
		}
	}

	/// <summary>
	/// With animation on, only the endpoints change and nothing is shown until UpdateScaleAnimation
	/// runs. With it off, the scale is applied at once.
	/// </summary>
	public virtual void SetScale(float newScale, bool animation = true)
	{
		if (animation) 
		{
			initialScale = ActualScale;
			targetScale = newScale;
		}
		else
		{
			initialScale = newScale;
			targetScale = newScale;
			ActualScale = newScale;

			ApplyNewAnimationParameters();
		}
	}


	/// <summary>
	/// Mathf.Lerp clamps the stage to 0..1. For example, from 1 to 2 at stage 0.25 gives 1.25. At
	/// stage 1 or above, the start snaps to the target.
	/// </summary>
	public virtual void UpdateScaleAnimation(float animationStage)
	{
		ActualScale = Mathf.Lerp(initialScale, targetScale, animationStage);

		ApplyNewAnimationParameters();

		if (animationStage >= 1) {
			initialScale = targetScale;
		}
	}

	protected abstract void ApplyNewAnimationParameters();

}
