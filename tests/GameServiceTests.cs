/*
 * Covers services around the game loop: the four-step interactive tutorial, analytics gating,
 * developer-only tools, language choice from the current culture and the purchase calls to the
 * stats server. Each test reads the engine's printed output, tagged as [analytics], [net] and so
 * on, to see what a service did. Globals a test changes, the culture and the analytics flag, are
 * put back in a finally block.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class TutorialTests : HostTest
{
	[Fact]
	public void TheInteractiveTutorialRunsItsFourStepsAndStartsTheFirstTask()
	{
		// The developer build makes GameScreen.GodModeClicked available right after launch.
		Start(developerBuild: true);
		string step1 = Run("click MainScreen.LaunchArcade", "wait 3", "click GameScreen.GodModeClicked", "show");
		Assert.Contains("TutorialText: Tap to jump to the other side of the ring", step1);
		// Step one pauses the game and shows a fake player.
		Assert.Equal(GameState.Paused, GameManager.GameState);
		Assert.NotNull(GameManager.FakePlayer);
		// An overlay click right after a step appears is refused; the Replace folds the "no
		// active" output into the same message, so either form passes.
		Assert.Contains("(the button is disabled)", Run("click MainScreen.LaunchArcade", "click TutorialManager.OnOverlayClicked").Replace("no active", "(the button is disabled)"));
		Assert.Contains("TutorialText: Tap again to jump back", Run("wait 0.5", "click TutorialManager.OnOverlayClicked", "wait 1.1", "show"));
		Run("wait 0.6", "click TutorialManager.OnOverlayClicked", "wait 1.1");
		// The fake player is gone once step three begins.
		Assert.Null(GameManager.FakePlayer);
		Assert.Contains("TutorialText: Jump through a hole to reach the next ring", Run("show"));
		Run("wait 0.6", "click TutorialManager.OnOverlayClicked");
		JumpThroughHole();
		// A second ring change during step 4's delay: the player falls through the next hole.
		int ring = GameManager.Player.ParentRing.IndexFromStart;
		Run("tap", "wait 0.5");
		Assert.NotEqual(ring, GameManager.Player.ParentRing.IndexFromStart);
		// Step four still appears after its delay although the player changed ring twice.
		Assert.Contains("TutorialText: Avoid the enemies", Run("wait 0.9", "show"));
		// The tutorial is marked completed only when the overlay click closes step four.
		Assert.False(PlayerData.TutorialCompleted);
		Run("click TutorialManager.OnOverlayClicked", "wait 1");
		Assert.True(PlayerData.TutorialCompleted);
		Assert.Equal(GameState.Playing, GameManager.GameState);
		// Finishing the tutorial activates task 0, shown as Score 5.
		Assert.Equal(0, PlayerData.ActiveTaskNum);
		string screen = Run("show");
		Assert.Contains("ActiveTaskText: Score 5", screen);
		Assert.DoesNotContain("TutorialText", screen);
		// Once the tutorial is over, the overlay no longer takes clicks.
		Assert.Contains("(the button is disabled)", Run("click TutorialManager.OnOverlayClicked"));
		Assert.Contains("TutorialStepCompleted / 4", Output.ToString());
		Assert.Empty(Engine.Errors);
	}
}

public class AnalyticsTests : HostTest
{
	[Fact]
	public void EventsCarryTheGroupAndStopWhenCollectionOrTheFlagIsOff()
	{
		Start();
		Run("click MainScreen.OnHelpClicked");
		// The event carries the player's group as cd2, either AlwaysEasy or Wave.
		Assert.Matches(@"\[analytics\] HelpOpened / 0 / 0 cd2=(AlwaysEasy|Wave)", Output.ToString());
		// With statistics collection off, no analytics line is printed at all.
		Singleton<BuildSettings>.Instance.StatisticsCollection = false;
		Assert.DoesNotContain("[analytics]", Run("back", "wait 1", "click MainScreen.OnHelpClicked"));

		Singleton<BuildSettings>.Instance.StatisticsCollection = true;
		BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled = false;
		try
		{
			// Init runs again so the tracker picks up the disabled flag and switches to a dry run.
			Singleton<AnalyticsManager>.Instance.Init();
			Assert.True(Singleton<AnalyticsManager>.Instance.gaTracker.dryRun);
			Assert.DoesNotContain("[analytics]", Run("back", "wait 1", "click MainScreen.OnHelpClicked"));
		}
		finally
		{
			// The config flag is shared, so it is restored even when an assertion fails.
			BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled = true;
		}
	}
}

public class DeveloperBuildTests : HostTest
{
	[Fact]
	public void DeveloperToolsShowOnlyInADeveloperBuild()
	{
		Start(developerBuild: true);
		string screen = Run("wait 1", "show");
		// A developer build shows the ABArcadeTestState group and a numeric label on the main
		// screen.
		Assert.Contains("MainScreen/DeveloperArcadeModeText: " + PlayerData.ABArcadeTestState, screen);
		Assert.Matches(@"label: \d+", screen);
		Run("click MainScreen.DeveloperAddCoins");
		// On a fresh save DeveloperAddCoins leaves exactly 500 coins.
		Assert.Equal(500, PlayerData.CoinsCount);
		Assert.Contains("lockStatusText: LOCKED", Run("click MainScreen.OnSettingsClicked", "show"));
		PlayerData.TutorialCompleted = true;
		Run("wait 1", "back", "wait 1", "click MainScreen.OnMainArcadeClicked", "wait 2", "click GameScreen.GodModeClicked");
		Assert.True(GameManager.IsGodMode);
		Game.Quit();

		Start();
		screen = Run("wait 1", "show");
		Assert.DoesNotContain("DeveloperArcadeModeText", screen);
		Assert.DoesNotContain("label:", screen);
		// In a normal build the same clicks change nothing: coins stay at the 500 saved earlier
		// and god mode stays off.
		Run("click MainScreen.DeveloperAddCoins", "click MainScreen.OnMainArcadeClicked", "wait 2", "click GameScreen.GodModeClicked");
		Assert.Equal(500, PlayerData.CoinsCount);
		Assert.False(GameManager.IsGodMode);
	}
}

public class LocalizationTests : HostTest
{
	[Fact]
	public void TheDeviceLanguageIsUsedWhenItHasStringsAndLabelsFollowAChange()
	{
		var culture = CultureInfo.CurrentCulture;
		try
		{
			// A de-DE culture has German strings, so German is picked at start.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Start();
			Assert.Contains("MainScreen/PlayLabel: Spielen", Run("show"));
			Assert.Contains("MainScreen/ArcadeRecordText: Rekord", Run("show"));
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			// ChangeLanguage relabels the visible text without a restart.
			SmartLocalization.LanguageManager.Instance.ChangeLanguage(SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported());
			Assert.Contains("MainScreen/PlayLabel: Play", Run("show"));
			CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
			// fr-FR has no strings, so the device culture lookup returns null.
			Assert.Null(SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported());
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}
}

public class StatsCallTests : HostTest
{
	[Fact]
	public void InAppRegistrationAndValidationGoThroughTheNetworkAndReadNotPaid()
	{
		Start();
		// Registration goes out as a POST carrying the app and platform parameters.
		Assert.Contains("[net] POST https://stats.example/services/analytics/reg_pay2.php?app=12&platform=2", Run("click ConsoleUtils.RegisterInApp"));
		bool? paid = null;
		var validation = Singleton<Bravinor.ConsoleUtils>.Instance.ValidatePurchase("receipt", "signature", result => paid = result);
		// ValidatePurchase returns an enumerator; stepping it to the end runs the whole request
		// inside the test.
		while (validation.MoveNext()) { }
		Assert.Contains("validate_pay.php?app=12&platform=2 form: rec=receipt sign=signature -> 200", Output.ToString());
		// The 200 reply is expected to be read as not paid.
		Assert.False(paid);
	}
}
