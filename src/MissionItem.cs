/*
 * One mission cell in the missions grid. It shows the mission number, colours its background by
 * completion state, and on click opens MissionStartPopup for its mission.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItem : MonoBehaviour {
    [SerializeField] private Image BackImage;
    [SerializeField] private Text NumberText;

    [SerializeField] private Color NotCompletedColor;
    [SerializeField] private Color CompletedColor;

    private LevelSettings mission;

    public void Init(LevelSettings mission) {
        this.mission = mission;
        NumberText.text = mission.GetNumber().ToString();

        RefreshState();
    }

    /// <summary>
    /// MissionsPopup calls this again on later opens, so the completion colours stay current
    /// without re-creating the items.
    /// </summary>
    public void RefreshState() {
        BackImage.color = PlayerData.IsMissionCompleted(mission.MissionId)
            ? CompletedColor
            : NotCompletedColor;
    }

    public void OnClick() {
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        ViewManager.GetPopup<MissionStartPopup>().Show(mission);
    }
}
