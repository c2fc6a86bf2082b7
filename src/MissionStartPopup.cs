/*
 * Mission briefing popup. Show stores the mission, fills the localized title and description,
 * restores the play button, and decides whether to show a recommended player. Play shrinks the
 * button, then opens GameScreen with the stored mission and hides this popup. The
 * recommended-player control makes that player the default if it is already owned, and opens
 * PlayerPurchasePopup in recommend mode either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionStartPopup : StandartPopup {
    [SerializeField] private Text TitleText;
    [SerializeField] private Text DescriptionText;
    [SerializeField] private RectTransform PlayButton;

    [SerializeField] private GameObject RecommendedPlayerBlock;
    [SerializeField] private Image RecommendedPlayerIcon;
    [SerializeField] private Text RecommendedPlayerDescription;

    private LevelSettings mission;

    public void Show(LevelSettings mission) {
        this.mission = mission;
        // The localized title template is formatted with the mission number.
        TitleText.text = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("missions_Mission_Title"), mission.GetNumber());
        DescriptionText.text = mission.GetDescription();

        // Restores the play button, which OnPlayClicked leaves scaled to zero.
        PlayButton.localScale = Vector3.one;

        // The recommendation block is shown only when a recommended player exists and is not
        // already the default.
        if (mission.RecommendedPlayer != null && PlayerData.DefaultPlayerId != mission.RecommendedPlayer.PlayerId) {
            FillRecommendedPlayer();
        } else {
            RecommendedPlayerBlock.SetActive(false);
        }

        Singleton<ViewManager>.Instance.ShowPopup(this);
    }

    private void FillRecommendedPlayer() {
        RecommendedPlayerBlock.SetActive(true);
        mission.RecommendedPlayer.FillIcon(RecommendedPlayerIcon);
        RecommendedPlayerDescription.text = mission.RecommendedPlayer.GetDescription();
    }

    public void OnPlayClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);

        LeanTween.scale(PlayButton, Vector3.zero, 0.2f)
            .setOnComplete(() => {
                // GameScreen is shown with the stored mission only after the shrink tween
                // completes.
                ViewManager.GetScreen<GameScreen>().Show(mission);

                Singleton<ViewManager>.Instance.HidePopup(this, true);
            });
    }

    public void OnRecommendedPlayerClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);

        // An owned recommended player becomes the default right away; an unowned one is left to
        // the purchase popup.
        if (PlayerData.DefaultPlayerId != mission.RecommendedPlayer.PlayerId
            && PlayerData.IsPlayerPurchased(mission.RecommendedPlayer.PlayerId)) {
            PlayerData.DefaultPlayerId = mission.RecommendedPlayer.PlayerId;
        }

        PlayerPurchasePopup pp = ViewManager.GetPopup<PlayerPurchasePopup>();
        // Passing true marks the popup as opened from a recommendation, which its purchase
        // analytics event records.
        pp.Show(mission.RecommendedPlayer, true);
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
