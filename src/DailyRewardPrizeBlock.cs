/*
 * One prize cell in the daily reward line. Fill lets the prize populate the cell's special image,
 * coins image and coins text, and SetCanvasGroupAlpha dims or brightens the whole cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPrizeBlock : MonoBehaviour {
    [SerializeField] private Image SpecialPrizeImage;
    [SerializeField] private Image CoinsImage;
    [SerializeField] private Text CoinsText;
    [SerializeField] private CanvasGroup CanvasGroup;

    public void Fill(DailyRewardPrize prize) {
        prize.FillRewardForDailyReward(SpecialPrizeImage, CoinsImage, CoinsText);
    }
    public void SetCanvasGroupAlpha(float alpha) {
        CanvasGroup.alpha = alpha;
    }
}
