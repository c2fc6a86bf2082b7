/*
 * Plain popup: Show displays it through ViewManager, and back plays the click sound and hides it.
 */
using UnityEngine;

public class SettingsPopup : StandartPopup {
    public void Show() {
        Singleton<ViewManager>.Instance.ShowPopup(this);
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
