/*
 * Drives the missions flow through scripted clicks and waits, then checks screen text, saved
 * progress and logged output. StartUnlocked sets the tutorial and missions flags and restarts.
 * PlayMission opens a mission's start popup by its list position, checks the title, and starts a
 * mission level. The tests cover a paid first win, an unpaid repeat win, and a timeout that
 * returns to the list.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : HostTest
{
	/// <summary>
	/// The flags are set in the first session, then the game is quit and started again, so the test
	/// continues in a fresh session with missions open.
	/// </summary>
	private void StartUnlocked()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		PlayerData.MissionsUnlocked = true;
		Game.Quit();
		Start();
	}

	/// <summary>Starts the numbered mission from its start popup and returns what the popup showed.</summary>
	private string PlayMission(int number)
	{
		Run("click MainScreen.OnSmallMissionsClicked", "wait 0.5", $"click MissionItem.OnClick {number}", "wait 0.5");
		string popup = Run("show");
		Assert.Contains($"MissionStartPopup/TitleText: Mission {number}", popup);
		Run("click MissionStartPopup.OnPlayClicked", "wait 2");
		Assert.True(GameManager.LevelSettings.IsMission);
		return popup;
	}

	[Fact]
	public void WinningAMissionPaysOnceAndShowsTheMissionsList()
	{
		StartUnlocked();
		PlayMission(4);
		// The loop stops as soon as the game leaves Playing, so at most four jumps are made.
		for (int i = 0; i < 4 && GameManager.GameState == GameState.Playing; i++)
			JumpThroughHole();
		Run("wait 1");
		string screen = Run("show");
		Assert.Contains("popups: MissionsPopup, MissionCompletedPopup", screen);
		Assert.Contains("MissionCompletedPopup/RewardCoinsText: 50", screen);
		Assert.True(PlayerData.IsMissionCompleted("CycledHoles"));
		Assert.Equal(50, PlayerData.CoinsCount);
		var items = (System.Collections.Generic.List<MissionItem>)Scene.Get(ViewManager.GetPopup<MissionsPopup>(), "missionItems");
		// Once the fourth mission is won, its entry's back color differs from the first entry's.
		Assert.NotEqual(((Image)Scene.Get(items[0], "BackImage")).color, ((Image)Scene.Get(items[3], "BackImage")).color);

		Run("wait 1", "click MissionCompletedPopup.OnCloseClicked", "wait 0.5", "click MissionItem.OnClick 4", "wait 0.5", "click MissionStartPopup.OnPlayClicked", "wait 2");
		for (int i = 0; i < 4 && GameManager.GameState == GameState.Playing; i++)
			JumpThroughHole();
		Run("wait 1");
		screen = Run("show");
		Assert.Contains("popups: MissionsPopup", screen);
		Assert.DoesNotContain("MissionCompletedPopup", screen);
		// A repeat win pays nothing: coins stay at the 50 from the first win, and the tries event
		// is logged only once.
		Assert.Equal(50, PlayerData.CoinsCount);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output.ToString(), "MissionCompletedTries / CycledHoles / 1 "));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ATimedOutMissionGoesBackToTheMissionsList()
	{
		StartUnlocked();
		Run("click MainScreen.OnSmallMissionsClicked", "wait 0.5", "click MissionItem.OnClick 1", "wait 0.5");
		Assert.Contains("RecommendedPlayerIcon(MagnetBallIcon)", Run("show"));
		Run("click MissionStartPopup.OnBackClicked", "wait 0.5", "click MissionsPopup.OnBackClicked", "wait 0.5");
		Assert.DoesNotContain("RecommendedPlayer", PlayMission(2));
		Assert.Contains("LevelTimerText: 20", Run("wait 0.5", "show"));
		// The timer starts at 20, so 21 seconds runs it out. The 6.5 second wait that follows
		// leaves the continue popup unanswered.
		Run("wait 21");
		Assert.Contains("popups: ContinueGamePopup", Run("show"));
		Run("wait 6.5");
		string screen = Run("show");
		Assert.Contains("== screen: MainScreen", screen);
		Assert.Contains("popups: MissionsPopup", screen);
		Assert.False(PlayerData.IsMissionCompleted("BeatTheClock"));
		Assert.Equal(1, PlayerData.GetMissionTries("BeatTheClock"));
		Assert.Contains("[analytics] MissionFailed / BeatTheClock / TimeOut", Output.ToString());
	}
}
