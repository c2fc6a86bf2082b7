/*
 * Runs the main menu. Show switches to this screen, advances tasks, and picks the arcade or hell
 * layout. It then refreshes coins, player icon, scores, the missions lock and the task bar. Next
 * comes a chain of popups: first the one for the show mode, then the completed-task popup, then
 * the daily reward popup, and finally the missions highlight. Each step runs from the previous
 * popup's close listener or is called directly when it is skipped. Button handlers hide
 * highlights, play a click, usually shrink the pressed button, and then open GameScreen with the
 * arcade or hell level. The coin text follows PlayerData.OnCoinsCountChanged while the screen is
 * enabled.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class MainScreen : BaseScreen
{
    [SerializeField]
    private GameObject MainArcadeButtonBlock;

    [SerializeField]
    private RectTransform MainArcadeButton;

    [SerializeField]
    private GameObject MainHellButtonBlock;

    [SerializeField]
    private RectTransform MainHellButton;

    [SerializeField]
    private GameObject SmallMissionsPlayImage;

    [SerializeField]
    private GameObject SmallMissionsLockImage;

    [SerializeField]
    private RectTransform SmallArcadeButton;

    [SerializeField]
    private RectTransform SmallHellButton;

    [SerializeField]
    private Text SmallArcadeHellText;

    [SerializeField]
    private Text LastScoreText;

    [SerializeField]
    private Text ArcadeRecordScoreText;

    [SerializeField]
    private Text HellRecordScoreText;

    [SerializeField]
    private GameObject LastScoreBlock;

    [SerializeField]
    private GameObject HellRecordScoreBlock;

    [SerializeField]
    private Text ArcadeRecordText;

    [SerializeField]
    private RectTransform CoinsBlock;

    [SerializeField]
    private Text CoinsText;

    [SerializeField]
    private Image PlayerIcon;

    [SerializeField]
    private Sprite BrushSprite;

    [SerializeField]
    private GameObject MissionsHighlight;

    [SerializeField]
    private GameObject ProgressBar;

    [SerializeField]
    private Text ProgressBarText;

    [SerializeField]
    private Image ProgressBarFillImage;

    [SerializeField]
    private Image ProgressBarRewardIcon;

    [SerializeField]
    private TextEqualer RecordTextEqualer;

    [SerializeField]
    private Text DeveloperArcadeModeText;

    /// <summary>
    /// Hell once hell is unlocked by the player or by build settings, otherwise Arcade.
    /// </summary>
    private GameMode screenMode;

    public void Show(MainScreenShowMode showMode = MainScreenShowMode.Regular, LevelSettings mission = null)
    {
        Singleton<ViewManager>.Instance.SwitchScreen(this);
        // Tasks are processed first because completing one can unlock hell or missions, and the
        // layout and missions-button refreshes below read those flags.
        AbstractTask completedTask = ProcessTasks();
        SetMainScreenMode();
        UpdateCoins();
        UpdatePlayerIcon();
        UpdateScores();
        UpdateMissionsButton();
        UpdateTaskProgressBar();
        if (Singleton<BuildSettings>.Instance.DeveloperBuild)
        {
            DeveloperArcadeModeText.gameObject.SetActive(true);
            // The A/B wave index selects an entry of the arcade wave difficulty array, which is
            // shown after "Wave".
            if (PlayerData.ABArcadeTestState == ABArcadeTestState.Wave)
            {
                DeveloperArcadeModeText.text = "Wave" + 
                    Singleton<LevelManager>.Instance.ArcadeWaveDifficultyLevel[PlayerData.ABArcadeTestWaveIndex];
            }
            else
            {
                DeveloperArcadeModeText.text = PlayerData.ABArcadeTestState + "";
            }
        }
        else
        {
            DeveloperArcadeModeText.gameObject.SetActive(false);
        }

        // Activation runs before the popup chain, so a player who just reached the play threshold
        // can get the daily reward popup on this same show.
        ActivateDailyRewards();
        SetSpecialMode(showMode, mission, delegate
        {
            ShowTaskCompletedPopup(completedTask, delegate
           {
               ShowDailyRewardPopup();
           });
        });
    }

    private AbstractTask ProcessTasks()
    {
        // Returns the task just completed, or null if none moved on.
        AbstractTask abstractTask = Singleton<TasksManager>.Instance.MoveNextTaskIfRequired();
        if (abstractTask == null)
        {
            return null;
        }

        // Because of else-if, a call performs at most one unlock; a task marked as both unlockers
        // opens hell only once missions are already unlocked.
        if (abstractTask.MissionsUnlocker && !PlayerData.MissionsUnlocked)
        {
            PlayerData.MissionsUnlocked = true;
            Singleton<AnalyticsManager>.Instance.RegisterMissionsUnlocked();
        }
        else if (abstractTask.HellUnlocker && !PlayerData.HellUnlocked)
        {
            PlayerData.HellUnlocked = true;
            Singleton<AnalyticsManager>.Instance.RegisterHellUnlocked();
        }

        return abstractTask;
    }

    private void SetMainScreenMode()
    {
        // Either flag is enough: a player who has not unlocked hell still gets the hell layout
        // when the build setting is on.
        screenMode = (((!PlayerData.HellUnlocked) && (!Singleton<BuildSettings>.Instance.HellUnlocked)) ? GameMode.Arcade : GameMode.Hell);
        // The click handlers shrink buttons to zero, so their scales are reset here; otherwise a
        // button would stay invisible on return to the menu.
        MainArcadeButton.localScale = Vector3.one;
        MainHellButton.localScale = Vector3.one;
        SmallArcadeButton.localScale = Vector3.one;
        if (screenMode == GameMode.Hell)
        {
            SmallArcadeButton.gameObject.SetActive(true);
            SmallHellButton.gameObject.SetActive(false);
            SmallArcadeHellText.text = LanguageManager.Instance.GetTextValue("main_Arcade");
            MainArcadeButtonBlock.SetActive(false);
            MainHellButtonBlock.SetActive(true);
            LastScoreBlock.SetActive(false);
            HellRecordScoreBlock.SetActive(true);
            ArcadeRecordText.text = LanguageManager.Instance.GetTextValue("main_Arcade");
        }
        else if (screenMode == GameMode.Arcade)
        {
            SmallArcadeButton.gameObject.SetActive(false);
            SmallHellButton.gameObject.SetActive(true);
            SmallArcadeHellText.text = LanguageManager.Instance.GetTextValue("main_Hell");
            MainArcadeButtonBlock.SetActive(true);
            MainHellButtonBlock.SetActive(false);
            LastScoreBlock.SetActive(true);
            HellRecordScoreBlock.SetActive(false);
            ArcadeRecordText.text = LanguageManager.Instance.GetTextValue("main_Best");
        }

        // Runs after the record labels have changed so the equaliser sees the final texts.
        RecordTextEqualer.EqualTexts();
    }

    /// <summary>
    /// For the record and mission-completed modes, the callback runs when the popup closes; for
    /// mission-lose and regular modes, it runs at once. Any mode except Regular dereferences
    /// mission, so it must not be null there.
    /// </summary>
    private void SetSpecialMode(MainScreenShowMode mode, LevelSettings mission, Action callback)
    {
        switch (mode)
        {
            case MainScreenShowMode.AfterArcadeRecord:
                RecordPopup popup = ViewManager.GetPopup<RecordPopup>();
                popup.SetCloseListener(callback);
                popup.Show(mission.IsHell);
                break;
            case MainScreenShowMode.AfterMissionLose:
                ViewManager.GetPopup<MissionsPopup>().Show(mission.MissionId, true);
                if (callback != null)
                {
                    callback();
                }

                break;
            case MainScreenShowMode.AfterMissionCompleted:
                ViewManager.GetPopup<MissionsPopup>().Show(mission.MissionId, true);
                MissionCompletedPopup popup2 = ViewManager.GetPopup<MissionCompletedPopup>();
                popup2.SetCloseListener(callback);
                popup2.Show(mission);
                break;
            case MainScreenShowMode.Regular:
            default:
                if (callback != null)
                {
                    callback();
                }

                break;
        }
    }

    /// <summary>
    /// With no completed task the callback runs at once, so the chain continues to the daily reward
    /// step.
    /// </summary>
    private void ShowTaskCompletedPopup(AbstractTask completedTask, Action callback)
    {
        if (completedTask == null)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        TaskCompletedPopup popup = ViewManager.GetPopup<TaskCompletedPopup>();
        popup.SetCloseListener(callback);
        popup.Show(completedTask);
    }

    private void ActivateDailyRewards()
    {
        // Activated once, when the total play count first reaches DailyRewardsActivateGames; the
        // flag then keeps this from firing again.
        if (!PlayerData.DailyRewardsActivated && PlayerData.TotalPlaysCount >= DailyRewardManager.DailyRewardsActivateGames)
        {
            PlayerData.DailyRewardsActivated = true;
            Singleton<AnalyticsManager>.Instance.RegisterDailyRewardActivated();
        }
    }

    private void ShowDailyRewardPopup()
    {
        // When rewards are not active or today's reward was already given, the chain goes straight
        // to the missions highlight. Otherwise the popup opens after a 0.5 s delay and the
        // highlight follows when it closes.
        if (!PlayerData.DailyRewardsActivated || Singleton<DailyRewardManager>.Instance.IsRewardGivenForCurrentDay)
        {
            ShowMissionsHighlight();
            return;
        }

        LeanTween.delayedCall(0.5f, delegate
        {
            DailyRewardPopup popup = ViewManager.GetPopup<DailyRewardPopup>();
            popup.SetCloseListener(ShowMissionsHighlight);
            popup.Show();
        });
    }

    /// <summary>
    /// Added on each enable and removed on disable, so coin changes update the text only while the
    /// screen is enabled.
    /// </summary>
    public void OnEnable()
    {
        PlayerData.OnCoinsCountChanged += UpdateCoins;
    }

    public void OnDisable()
    {
        if (PlayerData.OnCoinsCountChanged != null)
        {
            PlayerData.OnCoinsCountChanged -= UpdateCoins;
        }
    }

    private void UpdateScores()
    {
        LastScoreText.text = PlayerData.LastScore + "";
        ArcadeRecordScoreText.text = PlayerData.ArcadeRecordScore + "";
        HellRecordScoreText.text = PlayerData.HellRecordScore + "";
    }

    private void UpdateCoins()
    {
        CoinsText.text = PlayerData.CoinsCount + "";
        LayoutRebuilder.ForceRebuildLayoutImmediate(CoinsBlock);
    }

    private void UpdatePlayerIcon()
    {
        AbstractPlayer currentPlayer = Singleton<ThemesPlayersManager>.Instance.GetCurrentPlayer(null);
        // The start default player (PurpleBall) gets the brush sprite instead of its own icon.
        if (currentPlayer.PlayerId != ThemesPlayersManager.StartDefaultPlayerId)
        {
            currentPlayer.FillIcon(PlayerIcon);
        }
        else
        {
            PlayerIcon.gameObject.SetActive(true);
            PlayerIcon.sprite = BrushSprite;
        }
    }

    /// <summary>
    /// Same unlock test as OnSmallMissionsClicked, so the play image appears exactly when the
    /// button opens missions.
    /// </summary>
    private void UpdateMissionsButton()
    {
        if (!PlayerData.MissionsUnlocked && !Singleton<BuildSettings>.Instance.MissionsUnlocked)
        {
            SmallMissionsPlayImage.gameObject.SetActive(false);
            SmallMissionsLockImage.gameObject.SetActive(true);
        }
        else
        {
            SmallMissionsPlayImage.gameObject.SetActive(true);
            SmallMissionsLockImage.gameObject.SetActive(false);
        }
    }

    private void UpdateTaskProgressBar()
    {
        if (!Singleton<TasksManager>.Instance.HasActiveTask)
        {
            ProgressBar.SetActive(false);
            return;
        }

        ProgressBar.SetActive(true);
        // Image.fillAmount covers 0 to 1, so the progress value is used as a fraction.
        ProgressBarFillImage.fillAmount = Singleton<TasksManager>.Instance.ActiveTaskProgress;
        ProgressBarText.text = Singleton<TasksManager>.Instance.ActiveTaskDescriptionLong;
        Singleton<TasksManager>.Instance.FillActiveTaskRewardIcon(ProgressBarRewardIcon);
    }

    public void ShowMissionsHighlight()
    {
        // The highlight shows at most once, after the missions are unlocked.
        if (PlayerData.MissionsUnlocked && !PlayerData.MissionsHighlightShowed)
        {
            MissionsHighlight.SetActive(true);
            PlayerData.MissionsHighlightShowed = true;
        }
    }

    public void HideAllHighlights()
    {
        MissionsHighlight.SetActive(false);
    }

    /// <summary>
    /// Both launchers hand GameScreen the level object held by LevelManager.
    /// </summary>
    public void LaunchArcade()
    {
        ViewManager.GetScreen<GameScreen>().Show(Singleton<LevelManager>.Instance.Arcade);
    }

    public void LaunchHell()
    {
        ViewManager.GetScreen<GameScreen>().Show(Singleton<LevelManager>.Instance.Hell);
    }

    public void OpenMissions()
    {
        ViewManager.GetPopup<MissionsPopup>().Show(null, false);
    }

    /// <summary>
    /// Shows the tutorial popup and launches arcade when it closes.
    /// </summary>
    public void OpenStaticTutorial()
    {
        StaticTutorialPopup popup = ViewManager.GetPopup<StaticTutorialPopup>();
        popup.SetCloseListener(LaunchArcade);
        popup.Show(false);
    }

    /// <summary>
    /// The button shrinks to zero over PlayDownscaleTime before anything launches. Players who have
    /// not finished the tutorial see the static tutorial first when that tutorial type is set, and
    /// arcade launches when it closes.
    /// </summary>
    public void OnMainArcadeClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        LeanTween.scale(MainArcadeButton, Vector3.zero, GameSettings.PlayDownscaleTime).setOnComplete(delegate
        {
            if (!PlayerData.TutorialCompleted && TutorialManager.TutorialType == TutorialType.Static)
            {
                StaticTutorialPopup popup = ViewManager.GetPopup<StaticTutorialPopup>();
                popup.SetCloseListener(LaunchArcade);
                popup.Show(true);
            }
            else
            {
                LaunchArcade();
            }
        });
    }

    public void OnMainHellClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        LeanTween.scale(MainHellButton, Vector3.zero, GameSettings.PlayDownscaleTime).setOnComplete(delegate
        {
            LaunchHell();
        });
    }

    public void OnSmallArcadeClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        LeanTween.scale(SmallArcadeButton, Vector3.zero, GameSettings.PlayDownscaleTime).setOnComplete(delegate
        {
            LaunchArcade();
        });
    }

    /// <summary>
    /// This button is only active in the arcade layout, that is while hell is locked, so it only
    /// shows the locked message.
    /// </summary>
    public void OnSmallHellClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        ViewManager.GetPopup<LockedPopup>().Show(LanguageManager.Instance.GetTextValue("popup_Locked_Hell"));
    }

    public void OnSmallMissionsClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        if (PlayerData.MissionsUnlocked || Singleton<BuildSettings>.Instance.MissionsUnlocked)
        {
            OpenMissions();
        }
        else
        {
            ViewManager.GetPopup<LockedPopup>().Show(LanguageManager.Instance.GetTextValue("popup_Locked_Missions"));
        }
    }

    public void OnSettingsClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        ViewManager.GetPopup<SettingsPopup>().Show();
    }

    public void OnThemesClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        ThemesPopup popup = ViewManager.GetPopup<ThemesPopup>();
        // The icon is refreshed when the themes popup closes, since the current player may have
        // changed there.
        popup.SetCloseListener(UpdatePlayerIcon);
        popup.Show();
    }

    public void OnHelpClicked()
    {
        HideAllHighlights();
        Singleton<AudioManager>.Instance.PlaySound(SoundType.ButtonClick);
        ViewManager.GetPopup<StaticTutorialPopup>().Show(false);
        Singleton<AnalyticsManager>.Instance.RegisterHelpOpened();
    }

    public void OnBackgroundClicked()
    {
        HideAllHighlights();
    }

    /// <summary>
    /// Back on the main menu quits the application.
    /// </summary>
    public override void OnBackClicked()
    {
        HideAllHighlights();
        Application.Quit();
    }

    /// <summary>
    /// Developer builds only: adds 500 coins to the stored count.
    /// </summary>
    public void DeveloperAddCoins()
    {
        if (Singleton<BuildSettings>.Instance.DeveloperBuild)
        {
            PlayerData.CoinsCount += 500;
        }
    }
}
