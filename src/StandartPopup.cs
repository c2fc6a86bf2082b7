/*
 * Popup base that slides Body vertically between a point below the screen and FinalY, while fading
 * Background between clear and black at GameSettings.PopupBackAlpha. The animated paths use
 * LeanTween and attach the callback only to the background fade, which has the same duration as
 * the move. The non-animated paths set the end state directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class StandartPopup : BasePopup
{
	[SerializeField] protected RectTransform Background = null;
	[SerializeField] protected RectTransform Body = null;
	[SerializeField] protected float FinalY = 0f;
	protected override void AppearWithAnimation(Action afterAnimation)
	{
		// Resetting first makes every animated appearance start from below the screen with a clear
		// background.
		SetInitialPosition();

		LeanTween.moveY(Body, FinalY, GameSettings.PopupAppearTime).setEase(LeanTweenType.easeOutCirc);
		// setRecursive(false) limits the fade to Background's own graphic and leaves its children
		// alone.
		LeanTween.alpha(Background, GameSettings.PopupBackAlpha, GameSettings.PopupAppearTime).setRecursive(false).setOnComplete(afterAnimation);
	}

	protected override void DisappearWithAnimation(Action afterAnimation)
	{
		LeanTween.moveY(Body, -Screen.height / 2 - Body.sizeDelta.y / 2f, GameSettings.PopupDisappearTime).setEase(LeanTweenType.easeInCirc);
		LeanTween.alpha(Background, 0f, GameSettings.PopupDisappearTime).setRecursive(false).setOnComplete(afterAnimation);
	}

	protected override void AppearNoAnimation()
	{
		Background.GetComponent<Image>().color = new Color(0f, 0f, 0f, GameSettings.PopupBackAlpha);
		Body.localPosition = new Vector3(0f, FinalY, Body.localPosition.z);
	}

	protected override void DisappearNoAnimation()
	{
		SetInitialPosition();
	}

	private void SetInitialPosition()
	{
		Background.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
		// Screen.height / 2 is integer division. For example, a height of 1920 and a 600-high body
		// give -960 - 300 = -1260.
		Body.localPosition = new Vector3(0f, -Screen.height / 2 - Body.sizeDelta.y / 2f, Body.localPosition.z);		
	}
}
