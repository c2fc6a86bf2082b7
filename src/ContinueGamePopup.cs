/*
 * Second-chance popup with a countdown ring. After the appear delay, the outline drains from full
 * to empty over SecondChanceTime and then closes as a decline, while Play sets SecondChance before
 * hiding. Both paths cancel the pending timer first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueGamePopup : StandartPopup
{
	[SerializeField]
	private Image ButtonOutlineImage;

	public bool SecondChance { get; set; }

	private LTDescr timerAnimation;

	public void Show()
	{
		SecondChance = false;
		Singleton<ViewManager>.Instance.ShowPopup(this);

		ButtonOutlineImage.fillAmount = 1f;

		// Kept as the timer until it starts, so a click before then cancels the delayed start too.
		timerAnimation = LeanTween.delayedCall(GameSettings.PopupAppearTime, StartTimer);
	}

	public void StartTimer()
	{
		Background.gameObject.GetComponent<Button>().enabled = true;

		timerAnimation = LeanTween.value(gameObject, (value) => {
			ButtonOutlineImage.fillAmount = value;
		}, 1f, 0f, GameSettings.SecondChanceTime).setOnComplete(OnCloseClicked);
	}

	private void ClearTimerAnimation()
	{
		if (timerAnimation != null) {
			// Passing false suppresses the cancelled tween's completion, so OnCloseClicked is not
			// reached a second time.
			LeanTween.cancel(timerAnimation.uniqueId, false);
		}
		timerAnimation = null;
	}

	public void OnPlayClicked()
	{
		SecondChance = true;
		ClearTimerAnimation();
		OnBackClicked();
	}

	public override void OnCloseClicked()
	{
		// The timer's completion also lands here.
		SecondChance = false;
		ClearTimerAnimation();
		OnBackClicked();
	}

	public override void OnBackClicked()
	{
		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
		Singleton<ViewManager>.Instance.HidePopup(this);
	}
}
