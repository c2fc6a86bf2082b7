/*
 * Fullscreen popup revealed and hidden by a square mask that grows from zero to 2.5 times the
 * screen height, or shrinks back to zero. ShowPopup caches the popup rect, sizes Content to it and
 * places Content at the negated mask position before the base show runs. Masking is enabled only
 * while a tween runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public abstract class FullscreenPopup : BasePopup
{
	[SerializeField]
	protected RectTransform Mask;

	[SerializeField]
	protected UnityEngine.UI.Mask MaskScript;

	[SerializeField]
	protected Image MaskImage;

	[SerializeField]
	protected RectTransform Content;

	private Rect screenRect;

	public override void ShowPopup(bool immediate = false)
	{
		// Both animations read this cached rect, so they depend on ShowPopup having run.
		screenRect = GetComponent<RectTransform>().rect;

		Content.sizeDelta = screenRect.size;
		Content.localPosition = new Vector3(-Mask.localPosition.x, -Mask.localPosition.y, 0f);

		base.ShowPopup(immediate);
	}

	protected override void AppearWithAnimation(Action afterAnimation)
	{
		SetMaskEnable(true);

		LeanTween.value(gameObject, (value) => {
			Mask.sizeDelta = new Vector2(value, value);
		}, 0f, screenRect.height * 2.5f, GameSettings.ScreenMaskAppearTime).setOnComplete(() => {
			SetMaskEnable(false);
			if (afterAnimation != null) {
				afterAnimation();
			}
		});
	}

	protected override void DisappearWithAnimation(Action afterAnimation)
	{
		SetMaskEnable(true);

		LeanTween.value(gameObject, (value) => {
			Mask.sizeDelta = new Vector2(value, value);
		}, screenRect.height * 2.5f, 0f, GameSettings.ScreenMaskDisappearTime).setOnComplete(() => {
			SetMaskEnable(false);
			if (afterAnimation != null) {
				afterAnimation();
			}
		});
	}

	protected override void AppearNoAnimation()
	{
		// no animation
	}

	protected override void DisappearNoAnimation()
	{
		// no animation
	}

	private void SetMaskEnable(bool enable)
	{
		MaskScript.enabled = enable;
		MaskImage.enabled = enable;
	}
}
