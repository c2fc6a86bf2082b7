/*
 * Small popup that shows a description supplied by the caller. The text is set before ShowPopup
 * runs, and back plays the click sound and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedPopup : StandartPopup {
    [SerializeField] private Text LockDescriptionText;

    public void Show(string description) {
        LockDescriptionText.text = description;
        Singleton<ViewManager>.Instance.ShowPopup(this);
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
