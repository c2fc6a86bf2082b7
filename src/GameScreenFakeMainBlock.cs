/*
 * Fills the title and description of the copied menu block with a level's data before GameScreen's
 * intro. GameScreen also reads the block's Circle and CanvasGroup to animate and fade it.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GameScreenFakeMainBlock : MonoBehaviour
{
    [SerializeField]
    public GameScreenFakeCircle Circle;

    [SerializeField]
    public CanvasGroup CanvasGroup;

    [SerializeField]
    private Text TitleText;

    [SerializeField]
    private Text DescriptionText;

    /// <summary>
    /// Either text may be left unassigned and is then skipped, so a block without a title or
    /// description still works. The title is a localized format string whose {0} receives the
    /// mission number.
    /// </summary>
    public void Init(LevelSettings mission)
    {
        if (TitleText != null)
        {
            TitleText.text = string.Format(LanguageManager.Instance.GetTextValue("missions_Mission_Title"), mission.GetNumber());
        }

        if (DescriptionText != null)
        {
            DescriptionText.text = mission.GetDescription();
        }
    }
}
