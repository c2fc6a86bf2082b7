/*
 * Moves a ring's visual pieces (radii, texture, background, walls, final marks, ring objects and
 * external holes) to new ring parameters and style, either at once or over time.
 * SetObjectsToAnimate must run first to supply the pieces. SetParametersImmediatelly and
 * StartAnimation then push the same targets, with the animation flag off or on. While an animation
 * runs, UpdateRAObject advances every piece each frame with one shared progress value until it
 * reaches one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RingAnimator : RingAttachedObject
{
	private RingRadius externalRadius;
	private RingRadius baseRadius;
	private RingRadius internalRadius;
	private RingWall externalWall;
	private RingWall backWall;
	private RingBackground background;
	private FinalRingMark finalRingMarkInside;
	private FinalRingMark finalRingMarkOutside;
	private RingTexture texture;
	private List<RingObject> ringObjects;
	/// <summary>
	/// Elapsed animation time in seconds; a negative value means no animation is running, so
	/// UpdateRAObject returns at once.
	/// </summary>
	private float currentScaleAnimationTime = -1f;
	/// <summary>
	/// Makes UpdateRAObject use the start-animation duration and easing function instead of the
	/// regular scale ones.
	/// </summary>
	private bool startAnimation;

	/// <summary>
	/// Stores references only. The other methods use these without null checks, except for the
	/// texture, so this must be called before them.
	/// </summary>
	public void SetObjectsToAnimate(RingRadius external, RingRadius bas, RingRadius inter, RingBackground back, RingTexture text, RingWall wall, RingWall bWall, FinalRingMark frMarkInside, FinalRingMark frMarkOutside, List<RingObject> ringObjects)
	{
		externalRadius = external;
		baseRadius = bas;
		internalRadius = inter;
		backWall = bWall;
		background = back;
		texture = text;
		externalWall = wall;
		finalRingMarkInside = frMarkInside;
		finalRingMarkOutside = frMarkOutside;
		this.ringObjects = ringObjects;
	}

	/// <summary>
	/// Pushes the same target values as StartAnimation but with the animation flag off, so each
	/// piece jumps straight to them; the animation timer is left as it is.
	/// </summary>
	public void SetParametersImmediatelly(RingParameters newParameters, RingStyle newStyle)
	{
		externalRadius.SetScale(newParameters.ExternalRadius, false);
		internalRadius.SetScale(newParameters.InternalRadius, false);
		baseRadius.SetScale(newParameters.BaseRadius, false);
		if (texture != null)
		{
			texture.SetScale(newParameters.ExternalRadius, false);
		}
		background.SetWidthColor(newParameters.RingWidth, newStyle.BackgroundColor, false);
		externalWall.SetHolesParameters(ParentRing.GetExternalHoles(), false);
		// Wall width is the style's scale times the shared base width, e.g. 1.5 × 0.2 = 0.3.
		externalWall.SetWidthColor(newStyle.WallWidthScale * Ring.BaseWallWidth, newStyle.WallColor, false);
		// An empty hole list makes the back wall one unbroken segment, drawn in the background
		// colour.
		backWall.SetHolesParameters(new List<Hole>(), false);
		backWall.SetWidthColor(newStyle.WallWidthScale * Ring.BaseWallWidth, newStyle.BackgroundColor, false);
		// Final marks are driven only while their object is active, and their target width is
		// zero.
		if (finalRingMarkInside.gameObject.activeSelf)
		{
			finalRingMarkInside.SetWidthColor(0f, newStyle.WallColor, false);
		}
		if (finalRingMarkOutside.gameObject.activeSelf)
		{
			finalRingMarkOutside.SetWidthColor(0f, newStyle.WallColor, false);
		}
		foreach (var ringObject in ringObjects)
		{
			// Object scale multiplies the style, parameter and base factors, e.g. 1.2 × 0.5 × 2 =
			// 1.2; each object picks its own colour for the given style.
			ringObject.SetScaleColor(newStyle.RingObjectScale * newParameters.RingObjectScale * Ring.BaseObjectScale, ringObject.GetRingObjectColor(newStyle), false);
		}
		foreach (var hole in ParentRing.GetExternalHoles())
		{
			hole.SetWidthColor(newStyle.WallWidthScale * Ring.BaseWallWidth, newStyle.HoleColor, false);
		}
	}

	public void StartAnimation(RingParameters newParameters, RingStyle newStyle, bool stAnimation)
	{
		// Resetting to zero marks the animation as running and restarts progress, even if a
		// previous animation was unfinished.
		currentScaleAnimationTime = 0f;
		startAnimation = stAnimation;
		externalRadius.SetScale(newParameters.ExternalRadius, true);
		internalRadius.SetScale(newParameters.InternalRadius, true);
		baseRadius.SetScale(newParameters.BaseRadius, true);
		if (texture != null)
		{
			texture.SetScale(newParameters.ExternalRadius, true);
		}
		background.SetWidthColor(newParameters.RingWidth, newStyle.BackgroundColor, true);
		externalWall.SetHolesParameters(ParentRing.GetExternalHoles(), true);
		externalWall.SetWidthColor(newStyle.WallWidthScale * Ring.BaseWallWidth, newStyle.WallColor, true);
		backWall.SetHolesParameters(new List<Hole>(), true);
		backWall.SetWidthColor(newStyle.WallWidthScale * Ring.BaseWallWidth, newStyle.BackgroundColor, true);
		if (finalRingMarkInside.gameObject.activeSelf)
		{
			finalRingMarkInside.SetWidthColor(0f, newStyle.WallColor, true);
		}
		if (finalRingMarkOutside.gameObject.activeSelf)
		{
			finalRingMarkOutside.SetWidthColor(0f, newStyle.WallColor, true);
		}
		foreach (var ringObject in ringObjects)
		{
			ringObject.SetScaleColor(newStyle.RingObjectScale * newParameters.RingObjectScale * Ring.BaseObjectScale, ringObject.GetRingObjectColor(newStyle), true);
		}
		foreach (var hole in ParentRing.GetExternalHoles())
		{
			hole.SetWidthColor(newStyle.WallWidthScale * Ring.BaseWallWidth, newStyle.HoleColor, true);
		}
	}

	public override void UpdateRAObject()
	{
		if (currentScaleAnimationTime < 0f) return;

		currentScaleAnimationTime += Time.deltaTime;
		// The progress ratio is elapsed time over the chosen duration and goes through the easing
		// function; e.g. 0.25 s of a 0.5 s animation gives 0.5 before easing.
		var animationTime = startAnimation ? GameSettings.StartAnimationRingsAnimationTime : GameSettings.RingScaleAnimationTime;
		var function = startAnimation ? GameSettings.StartAnimationRingsFunction : GameSettings.ScaleAnimationFunction;
		var k = function(currentScaleAnimationTime / animationTime);

		// Every piece receives the same k, so all parts move in step.
		externalRadius.UpdateScaleAnimation(k);
		internalRadius.UpdateScaleAnimation(k);
		baseRadius.UpdateScaleAnimation(k);
		if (texture != null)
		{
			texture.UpdateScaleAnimation(k);
		}
		background.UpdateWidthColorAnimation(k);
		externalWall.UpdateHolesParametersAnimation(k);
		externalWall.UpdateWidthColorAnimation(k);
		backWall.UpdateHolesParametersAnimation(k);
		backWall.UpdateWidthColorAnimation(k);
		if (finalRingMarkInside.gameObject.activeSelf)
		{
			finalRingMarkInside.UpdateWidthColorAnimation(k);
		}
		if (finalRingMarkOutside.gameObject.activeSelf)
		{
			finalRingMarkOutside.UpdateWidthColorAnimation(k);
		}
		foreach (var ringObject in ringObjects)
		{
			ringObject.UpdateScaleColorAnimation(k);
		}
		foreach (var hole in ParentRing.GetExternalHoles())
		{
			hole.UpdateWidthColorAnimation(k);
		}

		// The timer stops only after this frame's updates have used a k of at least one, so those
		// final values are applied before it goes idle. Clearing the flag returns later animations
		// to the regular timing.
		if (k >= 1f)
		{
			currentScaleAnimationTime = -1f;
			startAnimation = false;
		}
	}

}
