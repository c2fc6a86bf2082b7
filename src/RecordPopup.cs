/*
 * Record-score popup for either mode. Show picks the horns and hell record for hell, or the crown
 * and arcade record otherwise, then shows the popup with its sound. The background Button is
 * enabled 0.8 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordPopup : StandartPopup {
    [SerializeField] private Text RecordScoreText;
    [SerializeField] private GameObject CrownImage;
    [SerializeField] private GameObject HornsImage;

    public void Show(bool isHell) {
        if (isHell) {
            CrownImage.SetActive(false);
            HornsImage.SetActive(true);
            RecordScoreText.text = PlayerData.HellRecordScore.ToString();
        } else {
            CrownImage.SetActive(true);
            HornsImage.SetActive(false);
            RecordScoreText.text = PlayerData.ArcadeRecordScore.ToString();
        }

        Singleton<ViewManager>.Instance.ShowPopup(this);
        Singleton<AudioManager>.Instance.PlaySound(SoundType.RecordPopup);

        // This is the only place the popup touches the background's Button; it switches it on
        // after the delay.
        LeanTween.delayedCall(0.8f, () => {
            Background.gameObject.GetComponent<Button>().enabled = true;
        });
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
