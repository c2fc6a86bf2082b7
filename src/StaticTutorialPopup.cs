/*
 * Fullscreen tutorial page whose close control is available at once unless it is opened from
 * arcade mode. In that case the close control stays hidden for CloseButtonDelay seconds, the
 * tutorial is marked completed, and the first task is set up.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaticTutorialPopup : FullscreenPopup {
    private const float CloseButtonDelay = 4f;
    [SerializeField] private GameObject CloseImage;
    [SerializeField] private Button CloseButton;

    public void Show(bool fromArcade = false) {
        Singleton<ViewManager>.Instance.ShowPopup(this);

        // The close control is turned back on at every show, before the arcade branch disables it
        // again.
        CloseButton.enabled = true;
        CloseImage.SetActive(true);

        // Non-arcade opens return here, so only arcade opens mark the tutorial completed and init
        // the first task.
        if (!fromArcade) {
            ActivateClose();

            return;
        }

        CloseButton.enabled = false;
        CloseImage.SetActive(false);
        LeanTween.delayedCall(CloseButtonDelay, () => {
            ActivateClose();
        });

        PlayerData.TutorialCompleted = true;
        Singleton<TasksManager>.Instance.InitFirstTask();
    }

    private void ActivateClose() {
        CloseButton.enabled = true;
        CloseImage.SetActive(true);
    }

    public override void OnBackClicked() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        Singleton<ViewManager>.Instance.HidePopup(this);
    }
}
