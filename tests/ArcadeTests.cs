/*
 * Drives whole arcade and hell runs through the session's command strings, checking the screen
 * dump, the game manager's state and the saved player data at each step. Both tests reach a
 * playing state through menu clicks, use JumpThroughHole to score and TapUntil to lose, then read
 * back what was stored.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ArcadeTests : HostTest
{
	[Fact]
	public void ArcadeRunScoresDiesContinuesAndSavesItsResult()
	{
		Start(seed: 2);
		string screen = Run("click MainScreen.OnMainArcadeClicked", "wait 0.5", "show");
		Assert.Contains("popups: StaticTutorialPopup", screen);
		// Opening arcade before the tutorial is done shows the static tutorial popup and already
		// marks the tutorial as completed.
		Assert.True(PlayerData.TutorialCompleted);
		// Half a second after the popup opens, its close button is still disabled; the next step
		// waits 4 more seconds before the click that succeeds.
		Assert.Contains("(the button is disabled)", Run("wait 0.5", "click StaticTutorialPopup.OnCloseClicked"));
		string intro = Run("wait 4", "click StaticTutorialPopup.OnCloseClicked", "wait 0.5", "show");
		Assert.Contains("GameScreen/DescriptionText: Arcade", intro);
		// The intro shows the Arcade description but no title text.
		Assert.DoesNotContain("TitleText", intro);
		Run("wait 1.5");
		Assert.Equal(GameState.Playing, GameManager.GameState);
		Assert.Contains("ActiveTaskText: Score 5", Run("show"));

		JumpThroughHole();
		// One hole jump scores one point and moves the player from ring 0 to ring 1.
		Assert.Equal(1, GameManager.PlayerScore);
		Assert.Equal(1, GameManager.Player.ParentRing.IndexFromStart);

		TapUntil(() => Run("show").Contains("popups: ContinueGamePopup"));
		Run("wait 0.5", "click ContinueGamePopup.OnPlayClicked", "wait 1");
		Assert.Equal(GameState.Playing, GameManager.GameState);
		// Continuing gives god mode that is on 1 s after play and off 2.1 s later, so it lasts
		// somewhere between 1 and 3.1 s.
		Assert.True(GameManager.Player.IsGodMode);
		Run("wait 2.1");
		Assert.False(GameManager.Player.IsGodMode);

		int score = 0;
		// The score is read on every check, so it holds the last value seen when the state turned
		// Finished.
		TapUntil(() => { score = GameManager.PlayerScore; return GameManager.GameState == GameState.Finished; });
		Run("wait 1");
		Assert.Contains("== screen: MainScreen", Run("show"));
		// As the first finished run, its score is saved both as the last score and as the arcade
		// record, together with the ring index reached.
		Assert.Equal(score, PlayerData.LastScore);
		Assert.Equal(score, PlayerData.ArcadeRecordScore);
		Assert.Equal(GameManager.Player.ParentRing.IndexFromStart, PlayerData.ArcadeLastRing);

		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		// Starting arcade again prints the saved last ring on the VisualMark line of the dump.
		Assert.Contains(PlayerData.ArcadeLastRing.ToString(), Run("show").Split('\n').First(l => l.Contains("VisualMark")));
		Assert.Empty(Engine.Errors);
	}
}

public class HellTests : HostTest
{
	[Fact]
	public void HellIsLockedUntilUnlockedThenRunsWithItsOwnRecords()
	{
		Start();
		// Without the unlock flag, the small hell button only opens the locked popup.
		Assert.Contains("LockedPopup/LockDescriptionText: Complete the tasks to unlock the hell mode", Run("click MainScreen.OnSmallHellClicked", "wait 0.5", "show"));
		Run("back", "wait 0.5");
		PlayerData.TutorialCompleted = true;
		PlayerData.HellUnlocked = true;
		// Quitting and starting again reloads the prefs file, so the main screen is rebuilt with
		// hell unlocked.
		Game.Quit();

		Start();
		string screen = Run("show");
		Assert.Contains("MainHellButtonBlock", screen);
		Assert.Contains("MainScreen/SmallArcadeHellText: Arcade", screen);
		Run("click MainScreen.OnMainHellClicked", "wait 2");
		Assert.True(GameManager.LevelSettings.IsHell);
		JumpThroughHole();
		// The loop stops at either a finish or the continue popup; the 6.5 s wait must end in
		// Finished either way.
		TapUntil(() => GameManager.GameState == GameState.Finished || Run("show").Contains("popups: ContinueGamePopup"));
		Run("wait 6.5");
		Assert.Equal(GameState.Finished, GameManager.GameState);
		Assert.True(PlayerData.HellRecordScore >= 1);
		// Hell keeps its own record: the arcade record stays 0.
		Assert.Equal(0, PlayerData.ArcadeRecordScore);
		Assert.Contains("HellRecordScoreText: " + PlayerData.HellRecordScore, Run("show"));
		Assert.Empty(Engine.Errors);
	}
}
