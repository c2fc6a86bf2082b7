/*
 * Checks purchase and task rules directly against game state. ShopRuleTests shows that a locked
 * player is not sold even with coins to spare, and that a bought or chosen player becomes the
 * default. TaskRuleTests jumps to a task by id with Activate. It plays short arcade runs that
 * PlayOnce ends in a loss, feeding coins or score during each run, to see how each task type
 * counts, sets its goal and hands over to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Purchase checks, the default choice, and how each task type counts and moves on.</summary>
public class ShopRuleTests : HostTest
{
	[Fact]
	public void ALockedItemIsNeverSoldAndAPlayerBoughtBecomesTheDefault()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		PlayerData.CoinsCount = 5000;
		Run("click MainScreen.OnThemesClicked", "wait 1");
		string locked = Run("click PlayerItem.OnClick 5", "wait 1", "show");
		Assert.Contains("PlayerPurchasePopup shows: LockButton", locked);
		Run("click PlayerPurchasePopup.OnPurchaseClicked");
		Assert.False(PlayerData.IsPlayerPurchased("StarPrize"));
		Assert.Equal(5000, PlayerData.CoinsCount);

		// 5000 coins less the 300 paid for the second player leaves 4700.
		Run("wait 1", "click PlayerPurchasePopup.OnBackClicked", "wait 1", "click PlayerItem.OnClick 2", "wait 1", "click PlayerPurchasePopup.OnPurchaseClicked", "wait 1");
		Assert.Equal(4700, PlayerData.CoinsCount);
		Assert.Equal("ShieldCube", PlayerData.DefaultPlayerId);
		Assert.Contains("PlayerPurchased / ShieldCube / Normal", Output.ToString());

		Run("click PlayerItem.OnClick 1");
		Assert.Equal("PurpleBall", PlayerData.DefaultPlayerId);
		Assert.Contains("popups: ThemesPopup\n", Run("wait 1", "show"));
		Assert.Equal(1000, Singleton<ThemesPlayersManager>.Instance.Themes[2].GetPrice());
		Assert.Equal(200, Singleton<ThemesPlayersManager>.Instance.Themes[1].GetPrice());
	}
}

public class TaskRuleTests : HostTest
{
	private TasksManager Tasks { get { return Singleton<TasksManager>.Instance; } }

	/// <summary>Makes the numbered task the active one, as finishing those before it would.</summary>
	private AbstractTask Activate(string id)
	{
		PlayerData.ActiveTaskNum = Tasks.Tasks.FindIndex(t => t.TaskId == id);
		Tasks.Tasks[PlayerData.ActiveTaskNum].InitTask();
		return Tasks.Tasks[PlayerData.ActiveTaskNum];
	}

	private void StartGame()
	{
		Start(developerBuild: true);
		PlayerData.TutorialCompleted = true;
	}

	private void PlayOnce(System.Action during = null)
	{
		// Each run starts from the main screen and runs the given action mid-game. It is then lost
		// on purpose, so the end of the run gets processed.
		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		during?.Invoke();
		GameManager.FinallyLoseGame(LoseCause.EnemyCollide);
		Run("wait 1");
	}

	[Fact]
	public void CoinTasksCountInOneGameOrInAll()
	{
		StartGame();
		var single = Activate("CoinsTen");
		PlayOnce(() => { for (int i = 0; i < 6; i++) GameManager.IncreasePlayerCoins(); });
		Assert.Equal(6, single.GetCurrentValue());
		// The single-run task does not carry coins over. Six and then six would make 12, yet the
		// task stays open until one run brings 10.
		PlayOnce(() => { for (int i = 0; i < 6; i++) GameManager.IncreasePlayerCoins(); });
		Assert.False(single.IsCompleted);
		PlayOnce(() => { for (int i = 0; i < 10; i++) GameManager.IncreasePlayerCoins(); });
		Assert.True(single.IsCompleted);
		Assert.Contains("RewardImage(BlueNightIcon)", Run("wait 1", "show"));
		// This reward is a theme, so the coin reward text stays hidden.
		Assert.False(((Component)Scene.Get(ViewManager.GetPopup<TaskCompletedPopup>(), "RewardCoinsText")).gameObject.activeInHierarchy);

		var total = Activate("CoinsHundred");
		PlayOnce(() => { for (int i = 0; i < 60; i++) GameManager.IncreasePlayerCoins(); });
		// Sixty coins and then forty, across two runs, complete the all-runs task.
		PlayOnce(() => { for (int i = 0; i < 40; i++) GameManager.IncreasePlayerCoins(); });
		Assert.True(total.IsCompleted);
	}

	[Fact]
	public void RecordGoalsAreConstantAdaptiveOrMixed()
	{
		StartGame();
		PlayerData.ArcadeRecordScore = 12;
		// With a record of 12, the constant goal stays 5 while the adaptive one becomes 17.
		Assert.Equal(5, Activate("ScoreFive").GetGoalValue());
		Assert.Equal(17, Activate("ScoreAdaptive").GetGoalValue());
		var mixed = Tasks.Tasks.First(t => t.TaskId == "ScoreFive");
		Scene.Set(mixed, "TaskMode", RecordTaskMode.Mixed);
		Scene.Set(mixed, "AdaptiveGoalValue", 5);
		// The stored state key is deleted before each re-activation, so the goal is asked for
		// again after the mode or the record changes.
		PlayerPrefs.DeleteKey("TaskState_ScoreFive");
		// In mixed mode with an adaptive value of 5, the goal is 15 at record 12 and falls back to
		// 5 at record 3.
		Assert.Equal(15, Activate("ScoreFive").GetGoalValue());
		PlayerData.ArcadeRecordScore = 3;
		PlayerPrefs.DeleteKey("TaskState_ScoreFive");
		Assert.Equal(5, Activate("ScoreFive").GetGoalValue());
	}

	[Fact]
	public void PlayerSessionRecordAndCleanRunTasksCountTheirOwnWay()
	{
		StartGame();
		var players = Activate("PlayOtherPlayer");
		PlayOnce();
		// Playing with the default player adds nothing; switching to another owned player
		// completes the task.
		Assert.Equal(0, players.GetCurrentValue());
		PlayerData.SetPlayerPurchased("GoldCoin");
		PlayerData.DefaultPlayerId = "GoldCoin";
		PlayOnce();
		Assert.True(players.IsCompleted);

		var session = Activate("PlayThree");
		PlayOnce();
		PlayOnce();
		Assert.False(session.IsCompleted);
		PlayOnce();
		Assert.True(session.IsCompleted);

		PlayerData.ArcadeRecordScore = 1;
		var beat = Activate("BeatRecordTwice");
		// Three points beat the record of 1 and count once. Four points, more than the first run's
		// three, complete the task.
		PlayOnce(() => { GameManager.IncreasePlayerScore(); GameManager.IncreasePlayerScore(); GameManager.IncreasePlayerScore(); });
		Assert.Equal(1, beat.GetCurrentValue());
		PlayOnce(() => { for (int i = 0; i < 4; i++) GameManager.IncreasePlayerScore(); });
		Assert.True(beat.IsCompleted);

		var clean = Activate("NoSecondChance");
		// A run that used the second chance does not count, even with 10 points. The same score
		// without it completes the task.
		PlayOnce(() => { GameManager.SecondChanceUsed(); for (int i = 0; i < 10; i++) GameManager.IncreasePlayerScore(); });
		Assert.False(clean.IsCompleted);
		PlayOnce(() => { for (int i = 0; i < 10; i++) GameManager.IncreasePlayerScore(); });
		Assert.True(clean.IsCompleted);
		Assert.DoesNotContain("MainScreen/ProgressBarText", Run("show"));
	}

	[Fact]
	public void AWonMissionCompletesTheMissionTaskAndTheNextShowUnlocksHell()
	{
		StartGame();
		PlayerData.MissionsUnlocked = true;
		var mission = Activate("WinMission");
		Run("click MainScreen.OnSmallMissionsClicked", "wait 0.5", "click MissionItem.OnClick 4", "wait 0.5", "click MissionStartPopup.OnPlayClicked", "wait 2");
		// After the win the task is complete, hell is unlocked, ShieldCube is owned and
		// CoinsHundred is active. MoveNextTaskIfRequired then returns null.
		GameManager.WinGameReachingFinal();
		Assert.True(mission.IsCompleted);
		Assert.True(PlayerData.HellUnlocked);
		Assert.True(PlayerData.IsPlayerPurchased("ShieldCube"));
		Assert.Equal("CoinsHundred", Tasks.Tasks[PlayerData.ActiveTaskNum].TaskId);
		Assert.Contains("MainHellButtonBlock", Run("wait 1", "show"));
		Assert.Null(Tasks.MoveNextTaskIfRequired());
	}
}
