/*
 * Base for ring objects whose width and color animate together. SetWidthColor records the starting
 * and target values, or applies them at once when animation is off. A driver then calls
 * UpdateWidthColorAnimation with a stage from 0 to 1. Subclasses push ActualWidth and ActualColor
 * to their visuals in ApplyNewAnimationParameters.
 */
using UnityEngine;

public abstract class WidthColorAnimationSupported : RingAttachedObject
{
	protected float actualWidth;
	protected Color actualColor;

	protected float initialWidth;
	protected float targetWidth;
	protected Color initialColor;
	protected Color targetColor;

	public float ActualWidth
	{
		get
		{
			return actualWidth;
		}
		protected set
		{
			actualWidth = value;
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
	public virtual void SetWidthColor(float newWidth, Color newColor, bool animation = true)
	{
		if (animation) 
		{
			initialWidth = ActualWidth;
			targetWidth = newWidth;

			initialColor = ActualColor;
			targetColor = newColor;
		}
		else
		{
			initialWidth = newWidth;
			targetWidth = newWidth;
			ActualWidth = newWidth;

			initialColor = newColor;
			targetColor = newColor;
			ActualColor = newColor;

			ApplyNewAnimationParameters();
		}
	}


	/// <summary>
	/// Both lerps clamp the stage to 0..1. For example, width 0.2 to 0.6 at stage 0.5 gives 0.4. At
	/// stage 1 or above the starting values snap to the targets.
	/// </summary>
	public virtual void UpdateWidthColorAnimation(float animationStage)
	{
		ActualColor = Color.Lerp(initialColor, targetColor, animationStage);
		ActualWidth = Mathf.Lerp(initialWidth, targetWidth, animationStage);

		ApplyNewAnimationParameters();

		if (animationStage >= 1) {
			initialColor = targetColor;
			initialWidth = targetWidth;
		}
	}

	protected abstract void ApplyNewAnimationParameters();

}
