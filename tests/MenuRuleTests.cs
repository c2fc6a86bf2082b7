/*
 * Each test drives the session and then checks either the saved player data or the tagged lines
 * the engine prints for analytics and notifications. Tests quit and start again when a rule
 * depends on what an earlier launch stored, and time rules are checked against DateTime.Now or,
 * once, a changed TZ variable.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Daily prizes, reminders, the main screen's popup order, analytics gates and the tutorial's jump gate.</summary>
public class MenuRuleTests : HostTest
{
	[Fact]
	public void PrizesAreDrawnByWeightAndOwnedOnesAreWorthAHundredCoins()
	{
		Start();
		var daily = Singleton<DailyRewardManager>.Instance;
		// Seeding the engine's random makes the 2000 draws repeatable; the ranges then put prize 0
		// at about half, prize 1 at about 30 % and prize 2 at about 10 %.
		UnityEngine.Random.InitState(7);
		var counts = Enumerable.Range(0, 2000).Select(i => daily.Prizes.IndexOf(daily.GetCurrentDayPrize())).GroupBy(i => i).ToDictionary(g => g.Key, g => g.Count());
		Assert.InRange(counts[0], 900, 1100);
		Assert.InRange(counts[1], 500, 700);
		Assert.InRange(counts[2], 120, 280);
		PlayerData.SetPlayerPurchased("GoldCoin");
		Game.Quit();

		Start();
		daily = Singleton<DailyRewardManager>.Instance;
		Run("wait 0.1");
		// With GoldCoin already owned, prize 2 loses its player and is worth 100 coins instead.
		Assert.Null(daily.Prizes[2].PlayerPrize);
		Assert.Equal(100, daily.Prizes[2].CoinsCount);
		Assert.NotNull(daily.Prizes[3].ThemePrize);
		Assert.False(daily.IsRewardGivenForCurrentDay);
		// Yesterday's day number still counts as not given; setting the flag stores today's day of
		// year.
		PlayerData.DailyRewardDay = DateTime.Now.AddDays(-1).DayOfYear;
		Assert.False(daily.IsRewardGivenForCurrentDay);
		daily.IsRewardGivenForCurrentDay = true;
		Assert.Equal(DateTime.Now.DayOfYear, PlayerData.DailyRewardDay);
	}

	[Fact]
	public void RemindersAvoidTheNightAndNeedRegistration()
	{
		Start();
		PlayerData.DailyRewardsActivated = true;
		// Each scheduled delay becomes a clock time that must fall before 21:00 and, allowing 2 s,
		// at or after 9:00.
		foreach (Match m in Regex.Matches(Run("pause", "resume", "pause"), @"scheduled \d+ in (\d+) s"))
		{
			var time = DateTime.Now.AddSeconds(long.Parse(m.Groups[1].Value));
			Assert.True(time.Hour < 21 && time.AddSeconds(2).Hour >= 9, time.ToString());
		}
		// Without registration no reminder is scheduled, neither on pause nor on quit.
		PlayerData.RegisteredForNotifications = false;
		Assert.DoesNotContain("scheduled", Run("resume", "pause", "quit"));
	}

	[Fact]
	public void AfterARunTheRecordThenTheTaskThenTheDailyRewardPopupsFollowEachOther()
	{
		Start(developerBuild: true);
		PlayerData.TutorialCompleted = true;
		// Two earlier plays and a record of 1 make this run the third play, beating the record.
		PlayerData.TotalPlaysCount = 2;
		PlayerData.ArcadeRecordScore = 1;
		Singleton<TasksManager>.Instance.InitFirstTask();
		Run("click MainScreen.OnMainArcadeClicked", "wait 2", "click GameScreen.GodModeClicked");
		for (int i = 0; i < 5; i++)
			JumpThroughHole();
		// Five jumps give a score of 5, enough for the record and the Score 5 task; the loss is
		// forced to end the run.
		GameManager.FinallyLoseGame(LoseCause.EnemyCollide);
		Assert.Contains("popups: RecordPopup\n", Run("wait 1", "show"));
		Assert.Contains("popups: TaskCompletedPopup\n", Run("click RecordPopup.OnCloseClicked", "wait 1.5", "show"));
		Assert.Contains("popups: DailyRewardPopup\n", Run("click TaskCompletedPopup.OnCloseClicked", "wait 1.5", "show"));
		// Back closes the last popup and leaves none open.
		Assert.DoesNotContain("popups:", Run("back", "wait 1", "show"));
	}

	[Fact]
	public void DailyValuesAreSentOnceADayAfterTheFirst()
	{
		Start();
		// A first launch two days back makes the next start send its day 2 values.
		PlayerPrefsUtils.SetDateTime(Bravinor.ConsoleUtils.FirstLaunchDatePrefsKey, DateTime.Now.AddDays(-2));
		Game.Quit();
		Start();
		Assert.Contains("[analytics] DailyCoins / 2 / 0", Output.ToString());
		Assert.Contains("[analytics] GameLaunch / 0 / 2", Output.ToString());
		Game.Quit();
		Output.GetStringBuilder().Clear();
		Start();
		// A further start on the same day sends no daily value.
		Assert.DoesNotContain("DailyCoins", Output.ToString());
	}

	[Fact]
	public void AFirstLaunchIsDayZeroWhereTheLocalDateIsNotTheUtcDate()
	{
		string zone = Environment.GetEnvironmentVariable("TZ");
		// Etc/GMT+12 is UTC−12 and Etc/GMT-14 is UTC+14; choosing by the UTC hour makes the local
		// date differ from the UTC date.
		Environment.SetEnvironmentVariable("TZ", DateTime.UtcNow.Hour < 12 ? "Etc/GMT+12" : "Etc/GMT-14");
		TimeZoneInfo.ClearCachedData();
		try
		{
			Start();
			// Day zero is still reported.
			Assert.Contains("[analytics] GameLaunch / 0 / 0", Output.ToString());
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void DuringTheTutorialATapIsIgnoredUntilTheHoleStep()
	{
		Start();
		Run("click MainScreen.LaunchArcade", "wait 3", "wait 0.5", "click TutorialManager.OnOverlayClicked", "wait 0.3");
		Assert.Equal(GameState.Playing, GameManager.GameState);
		var side = GameManager.Player.RingRadiusType;
		Run("tap", "wait 0.3");
		// After the first overlay click the game plays, yet a tap leaves the player on the same
		// side.
		Assert.Equal(side, GameManager.Player.RingRadiusType);
	}
}
