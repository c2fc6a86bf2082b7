/*
 * Base for ring objects whose scale and color animate together. SetScaleColor records the starting
 * and target values, or applies them at once when animation is off. A driver then calls
 * UpdateScaleColorAnimation with a stage from 0 to 1. Subclasses push ActualScale and ActualColor
 * to their visuals in ApplyNewAnimationParameters.
 */
using UnityEngine;

public abstract class ScaleColorAnimationSupported : RingAttachedObject
{
	protected float actualScale;
	protected Color actualColor;

	protected float initialScale;
	protected float targetScale;
	protected Color initialColor;
	protected Color targetColor;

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
	
	public Color ActualColor
	{
		get
		{
			return actualColor;
		}
		protected set
		{
			actualColor = value;
		}
	}

	/// <summary>
	/// The animated path starts from the current actual values, so a new target set mid-animation
	/// continues from wherever the object is.
	/// </summary>
	public virtual void SetScaleColor(float newScale, Color newColor, bool animation = true)
	{
		if (animation) 
		{
			initialScale = ActualScale;
			targetScale = newScale;

			initialColor = ActualColor;
			targetColor = newColor;
		}
		else
		{
			initialScale = newScale;
			targetScale = newScale;
			ActualScale = newScale;

			initialColor = newColor;
			targetColor = newColor;
			ActualColor = newColor;

			ApplyNewAnimationParameters();
		}
	}


	/// <summary>
	/// Both lerps clamp the stage to 0..1. For example, scale 2 to 4 at stage 0.5 gives 3, and
	/// color blends halfway. At stage 1 or above the starting values snap to the targets.
	/// </summary>
	public virtual void UpdateScaleColorAnimation(float animationStage)
	{
		ActualColor = Color.Lerp(initialColor, targetColor, animationStage);
		ActualScale = Mathf.Lerp(initialScale, targetScale, animationStage);

		ApplyNewAnimationParameters();

		if (animationStage >= 1) {
			initialColor = targetColor;
			initialScale = targetScale;
		}
	}

	protected abstract void ApplyNewAnimationParameters();

}
