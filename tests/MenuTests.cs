/*
 * Menu behaviour across restarts: when the daily reward spin is offered, saved sound and music
 * switches, the help popup and the back-button order, and reminder notifications on pause, resume
 * and quit. Most tests set player data, quit and start again so the main screen is built from the
 * saved file.
 */
using UnityEngine;
using Xunit;

public class DailyRewardTests : HostTest
{
	[Fact]
	public void TheDailyRewardSpinsOnceADayAfterThreePlays()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		Game.Quit();
		Start();
		// With the tutorial done but fewer than three plays, no daily reward popup appears.
		Assert.DoesNotContain("DailyRewardPopup", Run("wait 1", "show"));
		PlayerData.TotalPlaysCount = 3;
		Game.Quit();

		Start();
		// At 0.4 s the popup is not shown yet, though its activation is already logged.
		Assert.DoesNotContain("DailyRewardPopup", Run("wait 0.4", "show"));
		Assert.Contains("DailyRewardActivated", Output.ToString());
		// The spin finishes within 6.5 s and opens the prize popup over the reward popup.
		string spin = Run("wait 0.5", "click DailyRewardPopup.OnPlayClicked", "wait 6.5", "show");
		Assert.Contains("popups: DailyRewardPopup, DailyRewardPrizePopup", spin);
		Assert.True(Singleton<DailyRewardManager>.Instance.IsRewardGivenForCurrentDay);
		// The prize may be coins, the GoldCoin player or the BlueNight theme.
		Assert.True(PlayerData.CoinsCount > 0 || PlayerData.IsPlayerPurchased("GoldCoin") || PlayerData.IsThemePurchased("BlueNight"));
		Assert.Contains("ComeTomorrowBlock", Run("click DailyRewardPrizePopup.OnCloseClicked", "wait 1", "show"));
		Run("click DailyRewardPopup.OnCloseClicked", "wait 1");
		Game.Quit();

		Start();
		// On the same day the popup is not offered again.
		Assert.DoesNotContain("DailyRewardPopup", Run("wait 1", "show"));
		Assert.Empty(Engine.Errors);
	}
}

public class SettingsTests : HostTest
{
	[Fact]
	public void SoundAndMusicSwitchesAreKeptAndObeyed()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		string settings = Run("click MainScreen.OnSettingsClicked", "wait 1", "click SoundButton.ChangeState", "click MusicButton.ChangeState", "show");
		Assert.Contains("[sound] ButtonClick", settings);
		Game.Quit();

		Start();
		// Both switches read back as off after the reload.
		Assert.False(Singleton<AudioManager>.Instance.GetOn("Sound"));
		Assert.False(Singleton<AudioManager>.Instance.GetOn("Music"));
		string run = Run("click MainScreen.OnMainArcadeClicked", "wait 2", "tap", "wait 0.5");
		// While they are off, no sound is printed and no music starts.
		Assert.DoesNotContain("[sound]", run);
		Assert.DoesNotContain("[music] start", run);
	}
}

public class HelpAndBackTests : HostTest
{
	[Fact]
	public void HelpShowsTheTutorialAndBackClosesTheNewestPopupThenQuits()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		Assert.Contains("popups: StaticTutorialPopup", Run("click MainScreen.OnHelpClicked", "wait 1", "show"));
		Assert.Contains("HelpOpened", Output.ToString());
		Assert.DoesNotContain("popups", Run("back", "wait 1", "show"));

		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		// Back during a run stays on the game screen and does not quit.
		Assert.Contains("== screen: GameScreen", Run("back", "wait 0.5", "show"));
		Assert.True(Game.Running);
		TapUntil(() => Run("show").Contains("popups: ContinueGamePopup"));
		// Back on the continue popup ends the run and returns to the main screen.
		Run("wait 0.5", "back", "wait 1");
		Assert.Contains("== screen: MainScreen", Run("wait 1", "show"));
		Assert.Contains("[quit]", Run("back"));
		Assert.False(Game.Running);
	}
}

public class NotificationTests : HostTest
{
	[Fact]
	public void RemindersAreScheduledInTheBackgroundAndCancelledOnReturn()
	{
		Start();
		string paused = Run("pause");
		// Pausing schedules reminder 1000 only; 2000 also needs daily rewards activated.
		Assert.Matches(@"\[notification\] scheduled 1000 in \d+ s", paused);
		Assert.DoesNotContain("scheduled 2000", paused);
		Assert.Contains("[notification] cancelled 1000", Run("resume"));
		PlayerData.DailyRewardsActivated = true;
		string quit = Run("quit");
		Assert.Contains("[notification] scheduled 2000", quit);
		Assert.Contains("[notification] scheduled 1000", quit);

		Start();
		PlayerData.NotificationsEnabled = false;
		// With notifications off, nothing is scheduled at all.
		Assert.DoesNotContain("scheduled", Run("pause", "quit"));
	}
}
