/*
 * Reward popup for a finished task. Show hides the hell image, coins block and reward image, then
 * either shows the hell image for a hell-unlocking task or fills the normal reward. In both cases
 * it writes the task's long description and reward icon into the progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskCompletedPopup : BaseRewardPopup {
    [SerializeField] private Text ProgressBarText;
    [SerializeField] private Image ProgressBarRewardIcon;
    [SerializeField] private GameObject HellImage;

    public void Show(AbstractTask completedTask) {
        Show();

        HellImage.SetActive(false);
        // These are cleared first so a hell-unlocking task shows only the hell image and no coins
        // or reward image.
        CoinsBlock.gameObject.SetActive(false);
        RewardImage.gameObject.SetActive(false);
        if (completedTask.HellUnlocker) {
            HellImage.SetActive(true);
        } else {
            FillReward(completedTask.RewardPlayer, completedTask.RewardTheme, completedTask.CustomRewardIcon, completedTask.RewardCoins);
        }

        FillTaskProgressBar(completedTask);
    }

    private void FillTaskProgressBar(AbstractTask completedTask) {
        ProgressBarText.text = completedTask.GetDescriptionLong();
        completedTask.FillRewardIcon(ProgressBarRewardIcon);
    }
}
