/// <summary>
/// Shows the base reward popup, then lets the daily prize fill its reward image and coins fields.
/// </summary>
public class DailyRewardPrizePopup : BaseRewardPopup {
    public void Show(DailyRewardPrize prize) {
        Show();
        prize.FillRewardForPopup(RewardImage, CoinsBlock, RewardCoinsText);
    }
}
