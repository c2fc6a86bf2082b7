/*
 * Serializable prize that may be a player, a theme, a custom sprite or a coin count. Each fill
 * method shows only the first non-null prize, checked in that order, with coins used when the
 * other three are null. The three variants target a popup, a bare icon and a daily reward cell.
 * They differ in which UI elements they hide, show and fill.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CommonPrize
{
	public AbstractPlayer PlayerPrize;
	public GameTheme ThemePrize;
	public Sprite CustomPrize;
	public int CoinsCount;

	public void FillRewardForPopup(Image rewardImage, RectTransform coinsBlock, Text coinsText)
	{
		// Both start hidden. If the prize falls through to coins but coinsBlock or coinsText is
		// null, nothing is shown.
		coinsBlock.gameObject.SetActive(false);
		rewardImage.gameObject.SetActive(false);

		if (PlayerPrize != null) {
			rewardImage.gameObject.SetActive(true);
			PlayerPrize.FillIcon(rewardImage);
		} else if (ThemePrize != null) {
			rewardImage.gameObject.SetActive(true);
			ThemePrize.FillIcon(rewardImage);
		} else if (CustomPrize != null) {
			rewardImage.gameObject.SetActive(true);
			rewardImage.sprite = CustomPrize;
		} else if (coinsBlock != null && coinsText != null) {
			coinsBlock.gameObject.SetActive(true);
			coinsText.text = CoinsCount.ToString();
            // Rebuilds the layout at once, so the block resizes to the new coin text within this
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate (coinsBlock);
		}
	}

	public void FillRewardForIcon(Image rewardImage)
	{
		if (PlayerPrize != null) {
			PlayerPrize.FillIcon(rewardImage);
		} else if (ThemePrize != null) {
			ThemePrize.FillIcon(rewardImage);
		} else if (CustomPrize != null) {
			rewardImage.sprite = CustomPrize;
		} else {
			// Clears any sprite left from a previously shown prize when this one is coins only.
			rewardImage.sprite = null;
		}
	}

    public void FillRewardForDailyReward(Image rewardImage, Image coinsImage, Text coinsText)
    {
        // All three arguments are touched unconditionally here, so none may be null. Unlike the
        // popup variant, the coins branch has no null check.
        coinsImage.gameObject.SetActive(false);
        coinsText.gameObject.SetActive(false);
        rewardImage.gameObject.SetActive(false);

        if (PlayerPrize != null)
        {
            rewardImage.gameObject.SetActive(true);
            PlayerPrize.FillIcon(rewardImage);
        }
        else if (ThemePrize != null)
        {
            rewardImage.gameObject.SetActive(true);
            ThemePrize.FillIcon(rewardImage);
        }
        else if (CustomPrize != null)
        {
            rewardImage.gameObject.SetActive(true);
            rewardImage.sprite = CustomPrize;
        }
        else
        {
            coinsImage.gameObject.SetActive(true);
            coinsText.gameObject.SetActive(true);
            coinsText.text = CoinsCount.ToString();
        }
    }
}
