/*
 * Base for reward popups. Show plays a sound, opens the popup through ViewManager and enables the
 * backdrop button after a delay. FillReward shows a single reward, choosing the first non-null of
 * player, theme and custom sprite, and falling back to the coin amount.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseRewardPopup : StandartPopup
{
	[SerializeField]
	protected RectTransform CoinsBlock;

	[SerializeField]
	protected Image RewardImage;

	[SerializeField]
	protected Text RewardCoinsText;

	protected void Show()
	{
		Singleton<AudioManager>.Instance.PlaySound(SoundType.RecordPopup);
		Singleton<ViewManager>.Instance.ShowPopup(this);

		// Tapping the backdrop does nothing for the first 0.8 seconds.
		LeanTween.delayedCall(0.8f, () => {
			Background.gameObject.GetComponent<Button>().enabled = true;
		});
	}

	protected void FillReward(AbstractPlayer rewardPlayer, GameTheme rewardTheme, Sprite rewardCustomSprite, int coins)
	{
		CoinsBlock.gameObject.SetActive(false);
		RewardImage.gameObject.SetActive(false);

		if (rewardPlayer != null) {
			RewardImage.gameObject.SetActive(true);
			rewardPlayer.FillIcon(RewardImage);
		} else if (rewardTheme != null) {
			RewardImage.gameObject.SetActive(true);
			rewardTheme.FillIcon(RewardImage);
		} else if (rewardCustomSprite != null) {
			RewardImage.gameObject.SetActive(true);
			RewardImage.sprite = rewardCustomSprite;
		} else {
			CoinsBlock.gameObject.SetActive(true);
			RewardCoinsText.text = coins.ToString();
			// The layout is rebuilt at once so the coin block sizes to the new text in this frame.
			UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
		}
	}

	public override void OnBackClicked()
	{
		Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
		Singleton<ViewManager>.Instance.HidePopup(this);
	}
}
