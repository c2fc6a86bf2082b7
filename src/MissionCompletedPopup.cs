/// <summary>
/// Shows the base reward popup, filled with the mission's reward player and theme, no custom icon,
/// and the mission coin reward from PricesManager.
/// </summary>
public class MissionCompletedPopup : BaseRewardPopup {
    public void Show(LevelSettings completedMission) {
        Show();
        FillReward(completedMission.RewardPlayer, completedMission.RewardTheme, null, Singleton<PricesManager>.Instance.MissionReward);
    }
}
