/*
 * Runs the in-game HUD: it starts a level, plays an intro that turns a copy of the menu's main
 * block into the game view, and keeps the score, coin, ring, timer and task overlays in step with
 * GameManager events. Show switches to this screen first, so ShowScreen's event subscriptions are
 * in place. It then prepares the game and starts the intro. The intro fades the copied block while
 * Update grows and recolours its circle each frame. After the logo time, StartGame's callback
 * swaps the copy for the real game UI and restores the copy for the next intro. HideScreen removes
 * the same handlers ShowScreen added.
 */
using System;
using BraviNor;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : BaseScreen
{
    [SerializeField]
    private GameObject GameUIBlock;

    [SerializeField]
    private ScoreBlock ScoreBlock;

    [SerializeField]
    private RectTransform CoinsBlock;

    [SerializeField]
    private Text GodModeText;

    [SerializeField]
    private Text CoinsText;

    [SerializeField]
    private GameObject MainScreenUI;

    [SerializeField]
    private GameScreenFakeMainBlock FakeArcadeBlock;

    [SerializeField]
    private GameScreenFakeMainBlock FakeMissionBlock;

    [SerializeField]
    private CanvasGroup ActiveTaskBlock;

    [SerializeField]
    private Text ActiveTaskText;

    /// <summary>
    /// The copied menu block used by the current intro; null when no intro is running.
    /// </summary>
    private GameScreenFakeMainBlock actualFakeBlock;

    /// <summary>
    /// Seconds since the circle animation began; a negative value means no animation, and Update
    /// only advances it while it is zero or more.
    /// </summary>
    private float currentFakeMainCircleScaleAnimationTime = -1f;

    /// <summary>
    /// Rect.zero marks "not computed yet".
    /// </summary>
    private Rect screenRect = Rect.zero;

    public Rect ScreenRect
    {
        get
        {
            // Computed on first read and reused afterwards. Example: if viewport corners map to
            // world points (-2.8, -5) and (2.8, 5), the rect starts at (-2.8, -5) and is 5.6 wide
            // and 10 high.
            if (screenRect == Rect.zero)
            {
                Vector3 bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
                Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
                screenRect = new Rect(bottomLeft.x, bottomLeft.y, topRight.x - bottomLeft.x, topRight.y - bottomLeft.y);
            }

            return screenRect;
        }
    }

    /// <summary>
    /// SwitchScreen comes first so the handlers ShowScreen attaches are present before the game is
    /// prepared; the second argument is true while the tutorial is not completed.
    /// </summary>
    public void Show(LevelSettings mission)
    {
        Singleton<ViewManager>.Instance.SwitchScreen(this);
        Singleton<GameManager>.Instance.PrepareGame(mission, !PlayerData.TutorialCompleted);
        PlayStartAnimation();
    }

    public override void ShowScreen()
    {
        base.ShowScreen();
        // Each handler added here has a matching removal in HideScreen; leaving one unpaired would
        // stack duplicate handlers each time the screen is shown again.
        Singleton<GameManager>.Instance.PlayerScoreChanged += UpdateScoreEvent;
        Singleton<GameManager>.Instance.PlayerCoinsChanged += UpdateCoinsEvent;
        Singleton<GameManager>.Instance.PlayerRingsTillFinishChanged += UpdateRingsTillFinishEvent;
        Singleton<GameManager>.Instance.PlayerUncollectedCoinsChanged += UpdateUncollectedCoinsEvent;
        Singleton<GameManager>.Instance.LevelTimerChanged += UpdateLevelTimerEvent;
        Singleton<GameManager>.Instance.TutorialCompleted += ActivateTasks;
        Singleton<TasksManager>.Instance.SubscribeGameManagerEvents();
    }

    public override void HideScreen()
    {
        base.HideScreen();
        Singleton<GameManager>.Instance.PlayerScoreChanged -= UpdateScoreEvent;
        Singleton<GameManager>.Instance.PlayerCoinsChanged -= UpdateCoinsEvent;
        Singleton<GameManager>.Instance.PlayerRingsTillFinishChanged -= UpdateRingsTillFinishEvent;
        Singleton<GameManager>.Instance.PlayerUncollectedCoinsChanged -= UpdateUncollectedCoinsEvent;
        Singleton<GameManager>.Instance.LevelTimerChanged -= UpdateLevelTimerEvent;
        Singleton<GameManager>.Instance.TutorialCompleted -= ActivateTasks;
        Singleton<TasksManager>.Instance.UnsubscribeGameManagerEvents();
    }

    private void Update()
    {
        if (currentFakeMainCircleScaleAnimationTime >= 0f)
        {
            currentFakeMainCircleScaleAnimationTime += Time.deltaTime;
            // Elapsed time is divided by 1.3 so the curve input reaches 1 at 1.3 s; at 0.65 s, for
            // example, the input is 0.5.
            float animationStage = GameSettings.StartAnimationRingsFunction(currentFakeMainCircleScaleAnimationTime / 1.3f);
            if (actualFakeBlock != null)
            {
                actualFakeBlock.Circle.UpdateScaleColorAnimation(animationStage);
            }

            // Setting the timer back to -1 stops further updates until PlayStartAnimation sets it
            // to 0 again.
            if (animationStage >= 1f)
            {
                currentFakeMainCircleScaleAnimationTime = -1f;
            }
        }
    }

    /// <summary>
    /// The screen lock taken here is only released in the StartGame callback, so input stays
    /// blocked for the whole intro.
    /// </summary>
    private void PlayStartAnimation()
    {
        Singleton<ScreenLock>.Instance.Activate();
        Singleton<AudioManager>.Instance.StartMusic();
        GameUIBlock.SetActive(false);
        GodModeText.gameObject.SetActive(false);
        // Missions use the mission block; arcade and any other non-mission level use the arcade
        // block.
        if (GameManager.LevelSettings.IsMission)
        {
            actualFakeBlock = FakeMissionBlock;
        }
        else
        {
            actualFakeBlock = FakeArcadeBlock;
        }

        MainScreenUI.SetActive(true);
        actualFakeBlock.gameObject.SetActive(true);
        actualFakeBlock.Init(GameManager.LevelSettings);
        // The circle's colour is saved before it is recoloured so the callback can restore it.
        Color originalColor = actualFakeBlock.Circle.ActualColor;
        Color startBackColor = Singleton<GameManager>.Instance.GetStartBackColor();
        // Fades the copied block's canvas from fully visible to invisible over the logo time.
        LeanTween.value(base.gameObject, delegate(float value)
        {
            actualFakeBlock.CanvasGroup.alpha = value;
        }, 1f, 0f, GameSettings.StartAnimationLogoAnimationTime);
        // The circle jumps to its final scale in the start background colour, and the camera is
        // given that same colour.
        actualFakeBlock.Circle.SetScaleColor(actualFakeBlock.Circle.FinalScale, startBackColor, true);
        Camera.main.backgroundColor = startBackColor;
        // Setting 0 switches on the per-frame circle animation in Update.
        currentFakeMainCircleScaleAnimationTime = 0f;
        LeanTween.delayedCall(GameSettings.StartAnimationLogoAnimationTime, delegate
        {
            Singleton<GameManager>.Instance.StartGame(true, delegate
            {
                // The coins block is hidden for missions; UpdateCoinsEvent then returns early.
                CoinsBlock.gameObject.SetActive(!GameManager.LevelSettings.IsMission);
                ScoreBlock.SetMode(GameManager.LevelSettings.InfoPanel);
                UpdateScoreEvent(false);
                // The argument is not read; 0 is passed only to refresh the coin text.
                UpdateCoinsEvent(0);
                UpdateRingsTillFinishEvent();
                UpdateUncollectedCoinsEvent();
                UpdateLevelTimerEvent();
                GameUIBlock.SetActive(true);
                MainScreenUI.SetActive(false);
                actualFakeBlock.gameObject.SetActive(false);
                Singleton<ViewManager>.Instance.CloseAllPopups();
                // Restores the copied block to scale 1, its saved colour and full alpha so the
                // next intro starts from the same state. Clearing actualFakeBlock afterwards keeps
                // Update from touching it.
                actualFakeBlock.Circle.SetScaleColor(1f, originalColor, false);
                actualFakeBlock.CanvasGroup.alpha = 1f;
                actualFakeBlock = null;
                Singleton<ScreenLock>.Instance.Deactivate();
                // The active task is reset before its overlay is shown, so the overlay reflects
                // the reset task.
                Singleton<TasksManager>.Instance.ResetActiveTask();
                ShowActiveTaskDescOverlay();
            });
        });
    }

    private void UpdateScoreEvent(bool isNewRecord)
    {
        ScoreBlock.UpdateScore(Singleton<GameManager>.Instance.PlayerScore, isNewRecord);
    }

    private void UpdateRingsTillFinishEvent()
    {
        ScoreBlock.UpdateRingsTillFinish(Singleton<GameManager>.Instance.PlayerRingsTillFinish);
    }

    private void UpdateUncollectedCoinsEvent()
    {
        ScoreBlock.UpdateUncollectedCoins(Singleton<GameManager>.Instance.PlayerUncollectedCoins);
    }

    private void UpdateLevelTimerEvent()
    {
        ScoreBlock.UpdateLevelTimer(Singleton<GameManager>.Instance.LevelTimer);
    }

    /// <summary>
    /// Does nothing while the coins block is inactive, as in missions. ForceRebuildLayoutImmediate
    /// resizes the block to fit the new text straight away instead of on the next layout pass.
    /// </summary>
    private void UpdateCoinsEvent(int addedCoins)
    {
        if (!CoinsBlock.gameObject.activeSelf)
        {
            return;
        }

        CoinsText.text = Singleton<GameManager>.Instance.PlayerCollectedCoinsFinal + "";
        LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
    }

    /// <summary>
    /// The callback receives the popup's SecondChance value when the popup closes; a null callback
    /// is allowed.
    /// </summary>
    public void ShowContinueGamePopup(Action<bool> callback)
    {
        ContinueGamePopup popup = ViewManager.GetPopup<ContinueGamePopup>();
        popup.SetCloseListener(delegate
        {
            if (callback != null)
            {
                callback(popup.SecondChance);
            }
        });
        popup.Show();
    }

    /// <summary>
    /// Runs on GameManager's TutorialCompleted event: it starts the first task and shows its
    /// overlay.
    /// </summary>
    public void ActivateTasks()
    {
        Singleton<TasksManager>.Instance.InitFirstTask();
        ShowActiveTaskDescOverlay();
    }

    /// <summary>
    /// Shown only when there is an active task and it is in a working mode it supports. The overlay
    /// stays for ActiveTaskOverlayTime, fades out over 0.5 s, is deactivated, and then has its
    /// alpha reset to 1 for the next show.
    /// </summary>
    public void ShowActiveTaskDescOverlay()
    {
        if (!Singleton<TasksManager>.Instance.HasActiveTask || 
            !Singleton<TasksManager>.Instance.ActiveTaskCorrectWorkingMode())
        {
            return;
        }

        ActiveTaskText.text = Singleton<TasksManager>.Instance.ActiveTaskDescriptionShort;
        ActiveTaskBlock.alpha = 1f;
        ActiveTaskBlock.gameObject.SetActive(true);
        LeanTween.delayedCall(GameSettings.ActiveTaskOverlayTime, delegate
        {
            LeanTween.alphaCanvas(ActiveTaskBlock, 0f, 0.5f).setOnComplete(delegate
            {
                ActiveTaskBlock.gameObject.SetActive(false);
                ActiveTaskBlock.alpha = 1f;
            });
        });
    }

    /// <summary>
    /// Left empty, so the back button does nothing during a game.
    /// </summary>
    public override void OnBackClicked()
    {
    }

    /// <summary>
    /// Toggles god mode only in developer builds; the label's visibility follows the new flag.
    /// </summary>
    public void GodModeClicked()
    {
        if (Singleton<BuildSettings>.Instance.DeveloperBuild)
        {
            Singleton<GameManager>.Instance.IsGodMode = !Singleton<GameManager>.Instance.IsGodMode;
            GodModeText.gameObject.SetActive(Singleton<GameManager>.Instance.IsGodMode);
        }
    }
}
