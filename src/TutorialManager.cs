/*
 * Runs the four-step in-game tutorial as a state machine keyed by CurrentStepIndex. Each ShowStep
 * pauses the game, shows the overlay with the text for its index, places circular masks over the
 * relevant objects, and briefly disables the button. A tap on the overlay resumes play and makes
 * the player jump. A tap on step 1 or 2 schedules the next step after a delay, step 3 advances
 * only through OnPlayerRingChanged, and a tap on step 4 finishes the tutorial through GameManager.
 * All transitions are LeanTween delayed calls, so the index changes only when each ShowStep
 * actually runs.
 */
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public static TutorialType TutorialType = global::TutorialType.Static;
    /// <summary>
    /// Every mask's scale is this value times a per-call factor, for example 0.05 × 1.5 = 0.075 for
    /// the player highlight.
    /// </summary>
    private const float BaseMaskScale = 0.05f;
    [SerializeField] private GameObject TutorialOverlay;
    [SerializeField] private List<GameObject> Masks;
    [SerializeField] private GameObject TutorialOverlayUI;
    [SerializeField] private Text TutorialText;
    [SerializeField] private Button TutorialButton;
    public int CurrentStepIndex { get; private set; }

    public void StartTutorial()
    {
        LeanTween.delayedCall(GameSettings.TutorialFirstStepDelay, ShowStep1);
        CurrentStepIndex = 0;
    }

    public void OnOverlayClicked()
    {
        // The step-specific branch runs first, and the lines after the chain run on every tap.
        // Step 3 has no branch here and waits for a ring change instead.
        if (CurrentStepIndex == 1)
        {
            Singleton<GameManager>.Instance.FakePlayer.SetVisible(false);
            Singleton<GameManager>.Instance.FakePlayer.SetRingRadius(RingRadiusType.External);
            // Re-applying the current angle after the radius switch moves the fake player onto the
            // external radius at the same angle.
            Singleton<GameManager>.Instance.FakePlayer.SetPosition(Singleton<GameManager>.Instance.FakePlayer.AnglePosition);
            LeanTween.delayedCall(GameSettings.TutorialSecondStepDelay, ShowStep2);
        }
        else if (CurrentStepIndex == 2)
        {
            Singleton<GameManager>.Instance.DestroyFakePlayer();
            LeanTween.delayedCall(GameSettings.TutorialThirdStepDelay, ShowStep3);
        }
        else if (CurrentStepIndex == 4)
        {
            Singleton<GameManager>.Instance.FinishTutorial();
        }

        // Reports the step just finished; the index only moves on once the next ShowStep runs
        // after its delay.
        Singleton<AnalyticsManager>.Instance.RegisterTutorialStepCompleted(CurrentStepIndex);
        TutorialOverlay.SetActive(false);
        TutorialOverlayUI.SetActive(false);
        Singleton<GameManager>.Instance.ResumeGameState();
        Singleton<GameManager>.Instance.PlayerJump(true);
    }

    /// <summary>
    /// Only step 3 waits for a ring change. The index moves on to 4 at once, so step 4 is scheduled
    /// once, whatever ring changes follow during its delay.
    /// </summary>
    public void OnPlayerRingChanged()
    {
        if (CurrentStepIndex == 3)
        {
            CurrentStepIndex = 4;
            LeanTween.delayedCall(GameSettings.TutorialFouthStepDelay, ShowStep4);
        }
    }

    private void ShowStep1()
    {
        // Steps 1 and 2 differ only in this index, which also picks the localized text key, for
        // example game_Tutorial_Text1.
        CurrentStepIndex = 1;
        Singleton<GameManager>.Instance.PauseGameState();
        TutorialOverlay.SetActive(true);
        TutorialOverlayUI.SetActive(true);
        Singleton<GameManager>.Instance.FakePlayer.SetVisible(true);
        DisableAllMasks();
        // Places mask 0 halfway between the real player and the fake player.
        HighlightPlayers(Singleton<GameManager>.Instance.Player, Singleton<GameManager>.Instance.FakePlayer, Masks[0], 1.5f);
        TutorialText.text = LanguageManager.Instance.GetTextValue("game_Tutorial_Text" + CurrentStepIndex);
        PrepareUIButton();
    }

    private void ShowStep2()
    {
        CurrentStepIndex = 2;
        Singleton<GameManager>.Instance.PauseGameState();
        TutorialOverlay.SetActive(true);
        TutorialOverlayUI.SetActive(true);
        Singleton<GameManager>.Instance.FakePlayer.SetVisible(true);
        DisableAllMasks();
        HighlightPlayers(Singleton<GameManager>.Instance.Player, Singleton<GameManager>.Instance.FakePlayer, Masks[0], 1.5f);
        TutorialText.text = LanguageManager.Instance.GetTextValue("game_Tutorial_Text" + CurrentStepIndex);
        PrepareUIButton();
    }

    private void ShowStep3()
    {
        CurrentStepIndex = 3;
        Singleton<GameManager>.Instance.PauseGameState();
        TutorialOverlay.SetActive(true);
        TutorialOverlayUI.SetActive(true);
        DisableAllMasks();
        var playerRing = Singleton<GameManager>.Instance.PlayerRing;
        Hole hole = null;
        // Walks two rings. The current ring's first internal hole gets mask 0 at scale 1, and the
        // next ring's gets mask 1 at scale 0.5. A ring with no internal hole leaves its mask
        // hidden.
        for (int i = 0; i < 2; ++i)
        {
            hole = playerRing.GetInternalHoles().FirstOrDefault();
            if (hole != null)
            {
                HighlightHole(hole, Masks[i], 1.0f / (i + 1));
            }

            playerRing = playerRing.NextRing;
        }
        
        TutorialText.text = LanguageManager.Instance.GetTextValue("game_Tutorial_Text" + CurrentStepIndex);
        PrepareUIButton();
    }

    private void ShowStep4()
    {
        CurrentStepIndex = 4;
        Singleton<GameManager>.Instance.PauseGameState();
        TutorialOverlay.SetActive(true);
        TutorialOverlayUI.SetActive(true);
        DisableAllMasks();
        var nextRing = Singleton<GameManager>.Instance.PlayerRing.NextRing;
        var enemies = nextRing.GetRingObjects<BaseEnemy>();
        var i = 0;
        // Highlights at most three enemies on the next ring, using masks 0–2, so Masks needs at
        // least three entries when that many enemies are present.
        foreach (var enemy in enemies)
        {
            HighlightEnemy(enemy, Masks[i], 0.7f);
            ++i;
            if (i >= 3)
            {
                break;
            }
        }
        TutorialText.text = LanguageManager.Instance.GetTextValue("game_Tutorial_Text" + CurrentStepIndex);
        PrepareUIButton();
    }

    private void DisableAllMasks()
    {
        foreach (var mask in Masks)
        {
            mask.SetActive(false);
        }
    }

    private void HighlightPlayers(AbstractPlayer player, FakePlayer fakePlayer, GameObject mask, float maskScale)
    {
        mask.transform.position = Vector3.Lerp(player.VisualBlock.transform.position, fakePlayer.VisualBlock.transform.position, 0.5f);
        mask.transform.localScale = new Vector3(BaseMaskScale * maskScale, BaseMaskScale * maskScale, 1.0f);
        mask.SetActive(true);
    }

    private void HighlightHole(Hole hole, GameObject mask, float maskScale)
    {
        mask.transform.position = hole.GetCenterMarker().transform.position;
        mask.transform.localScale = new Vector3(BaseMaskScale * maskScale, BaseMaskScale * maskScale, 1.0f);
        mask.SetActive(true);
    }

    private void HighlightEnemy(BaseEnemy enemy, GameObject mask, float maskScale)
    {
        mask.transform.position = enemy.VisualBlock.transform.position;
        mask.transform.localScale = new Vector3(BaseMaskScale * maskScale, BaseMaskScale * maskScale, 1.0f);
        mask.SetActive(true);
    }

    private void PrepareUIButton()
    {
        TutorialButton.interactable = false;
        // The button stays inert for the first 0.5 s of each step, so a tap landing just as the
        // overlay appears can't skip it.
        LeanTween.delayedCall(GameSettings.TutorialUIButtonActivationDelay, () => { TutorialButton.interactable = true; });
    }
}
