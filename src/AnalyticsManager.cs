/*
 * Sends game and UI events to a Google Analytics tracker as category, action and label triples.
 * Init fills in the tracker's tracking code, bundle data and user id from the build configuration
 * and player data, then logs first-launch, launch and daily-total events. Each public Register
 * method returns early when statistics collection is off and otherwise hands fixed strings and
 * player counters to RegisterGAEvent. That single sink drops the hit when analytics is disabled in
 * the build configuration; otherwise it builds the hit, stamps the A/B test dimension through
 * SetGADimensions and logs it. Many events put the days since first launch in the action or label
 * slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
	/// <summary>
	/// Tracker that every hit is logged on; Init overwrites its tracking code, bundle fields,
	/// dry-run flag and user id.
	/// </summary>
	public GoogleAnalyticsV4 gaTracker;

	/// <summary>
	/// Inverse of the build's statistics-collection flag, read again on every access; it gates Init
	/// and each public Register method, while RegisterGAEvent checks a separate analytics flag.
	/// </summary>
	public bool IsStatisticsDisabled { get { return !Singleton<BuildSettings>.Instance.StatisticsCollection; } }

	public void Init()
	{
		// With collection off, the tracker keeps whatever settings it had and no launch or daily
		// events are sent.
		if (IsStatisticsDisabled) {
			return;
		}

		gaTracker.trackingCode = BuildConfigurator.Instance.Common.GoogleAnalyticsApiKey;
		gaTracker.bundleIdentifier = BuildConfigurator.Instance.Common.BundleId;
		gaTracker.bundleVersion = BraviNor.PlatformUtils.Common.GetAppVersionString();
		// When analytics is disabled in the build configuration, the tracker runs in dry-run mode;
		// RegisterGAEvent also returns early in that case, so nothing from this class reaches it.
		gaTracker.SetDryRun(!BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled);
		gaTracker.SetUserIDOverride(PlayerData.UserId);
		// A first launch sends GameFirstLaunch followed by GameLaunch, so launch counts include
		// first launches.
		if (Singleton<Bravinor.ConsoleUtils>.Instance.IsFirstLaunch) {
			RegisterFirstLaunch();
		}
		RegisterLaunch();
		// Daily totals go out only when the day count has moved past the last reported day, so
		// repeated launches on one day send them once.
		RegisterDailyValues();
	}

	/// <summary>
	/// Reapplies the stored user id so that later hits carry it; this is gated by the build's
	/// analytics flag only, not by the statistics-collection setting.
	/// </summary>
	public void RefreshUserId()
	{
		if (BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled) {
			gaTracker.SetUserIDOverride(PlayerData.UserId);
		}
	}

	/// <summary>
	/// Stores the A/B arcade test state as a name in custom dimension slot 2 of the hit; the three
	/// checks are mutually exclusive, and any other state leaves the slot unset.
	/// </summary>
	public void SetGADimensions(EventHitBuilder builder)
	{
		if (PlayerData.ABArcadeTestState == ABArcadeTestState.None) {
			builder.SetCustomDimension(2, "None");
		}

		if (PlayerData.ABArcadeTestState == ABArcadeTestState.AlwaysEasy) {
			builder.SetCustomDimension(2, "AlwaysEasy");
		}

		if (PlayerData.ABArcadeTestState == ABArcadeTestState.Wave) {
			builder.SetCustomDimension(2, "Wave");
		}
	}

	// Analytics events

	public void RegisterFirstLaunch() // Trigger: [GAME: launch, isFirstLaunch = true]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("GameFirstLaunch", "0", "0");
	}

	public void RegisterLaunch() // Trigger: [GAME: launch]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// The numeric day count is turned into the label string by the int overload of
		// RegisterGAEvent.
		RegisterGAEvent("GameLaunch", "0", PlayerData.DaysFromFirstLaunch);
	}

	public void RegisterTutorialStepCompleted(int step) // Dimension: number of tutorial step
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("TutorialStepCompleted", step.ToString(), "0");
	}

	public void RegisterMissionsUnlocked() // Dimensions: days and plays on Arcade mode
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// The action is the day count and the label is the arcade play count at the moment of
		// unlocking.
		RegisterGAEvent("MissionsUnlocked", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.ArcadePlaysCount.ToString());
	}

	public void RegisterHellUnlocked() // Dimensions: days and plays on Arcade mode
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("HellUnlocked", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.ArcadePlaysCount.ToString());
	}

	public void RegisterTaskCompleted(string taskId) // Trigger: [Arcade / Hell mode: Ring score >= N]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// The task id is the action and the day count is the label.
		RegisterGAEvent("TaskCompleted", taskId, PlayerData.DaysFromFirstLaunch.ToString());
	}

	public void RegisterArcadeStarted() // Trigger: [Arcade mode: Start once per level]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// Three events per start, each in a separate category, so the day, the default theme id
		// and the default player id can each be counted on their own; Hell mode below follows the
		// same pattern.
		RegisterGAEvent("ArcadeStarted", PlayerData.DaysFromFirstLaunch.ToString(), "0");
		RegisterGAEvent("ArcadeStartedTheme", PlayerData.DefaultThemeId, "0");
		RegisterGAEvent("ArcadeStartedPlayer", PlayerData.DefaultPlayerId, "0");
	}

	public void RegisterHellStarted() // Trigger: [Hell mode: Start once per level]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("HellStarted", PlayerData.DaysFromFirstLaunch.ToString(), "0");
		RegisterGAEvent("HellStartedTheme", PlayerData.DefaultThemeId, "0");
		RegisterGAEvent("HellStartedPlayer", PlayerData.DefaultPlayerId, "0");
	}

	public void RegisterMissionsOpened() // Trigger: [Missions Popup: screen display]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("MissionsOpened", PlayerData.DaysFromFirstLaunch.ToString(), "0");
	}

	public void RegisterMissionStarted(string missionId) // Trigger: [Mission Popup: Start button clicked]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// The first two events carry the same mission id and day pair with action and label
		// swapped; the last two pair the mission with the default theme and player ids.
		RegisterGAEvent("MissionStartedByDay", PlayerData.DaysFromFirstLaunch.ToString(), missionId);
		RegisterGAEvent("MissionStarted", missionId, PlayerData.DaysFromFirstLaunch.ToString());
		RegisterGAEvent("MissionStartedTheme", missionId, PlayerData.DefaultThemeId);
		RegisterGAEvent("MissionStartedPlayer", missionId, PlayerData.DefaultPlayerId);
	}

	public void RegisterArcadeResult(int result, int collectedCoins) // Trigger: [Results popup: showed] Dimensions: number of plays on arccade mode (not more than 100, because of BQ)
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("ArcadeResult", result.ToString(), "0");
		RegisterGAEvent("ArcadeResultByDay", PlayerData.DaysFromFirstLaunch.ToString(), result.ToString());
		// With ArcadePlaysCount at 101, this event is skipped while the other result events still
		// go out; the total-count check below is made independently.
		if (PlayerData.ArcadePlaysCount <= 100) { // BIGQUERY restricts custom parameter to be less than 200 characters
			RegisterGAEvent("ArcadeResultByPlayCount", PlayerData.ArcadePlaysCount.ToString(), result.ToString());
		}
		if (PlayerData.TotalPlaysCount <= 100) {
			RegisterGAEvent("ArcadeResultByTotalCount", PlayerData.TotalPlaysCount.ToString(), result.ToString());
		}
		RegisterGAEvent("ArcadeResultCoins", collectedCoins.ToString(), "0");
	}

	public void RegisterHellResult(int result, int collectedCoins) // Trigger: [Results popup: showed] Dimensions: number of plays on hell mode (not more than 100, because of BQ)
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("HellResult", result.ToString(), "0");
		RegisterGAEvent("HellResultByDay", PlayerData.DaysFromFirstLaunch.ToString(), result.ToString());
		if (PlayerData.HellPlaysCount <= 100) { // BIGQUERY restricts custom parameter to be less than 200 characters
			RegisterGAEvent("HellResultByPlayCount", PlayerData.HellPlaysCount.ToString(), result.ToString());
		}
		RegisterGAEvent("HellResultCoins", collectedCoins.ToString(), "0");
	}

	public void RegisterMissionSuccess(string missionId, int tries) // Trigger: [Mission: Level Finished], Dimension: tries
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("MissionCompleted", missionId, PlayerData.DaysFromFirstLaunch.ToString());
		RegisterGAEvent("MissionCompletedTries", missionId, tries.ToString());
	}

	public void RegisterMissionFail(string missionId, LoseCause dieCause, int dieRing) // Trigger: [Mission: Level Fail]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// The enum's ToString gives the member name as the label, so renaming a LoseCause member
		// changes the reported value.
		RegisterGAEvent("MissionFailed", missionId, dieCause.ToString());
		RegisterGAEvent("MissionFailedRing", missionId, dieRing.ToString());
	}

	public void RegisterPlayersOpened() // Trigger: [Player Popup: screen display]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("PlayersOpened", PlayerData.DaysFromFirstLaunch.ToString(), "0");
	}

	public void RegisterPlayerPurchase(string playerId, bool fromRecommend) // Trigger: [Player Popup: player buy button clicked]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		// The label records whether the purchase came from a recommendation.
		RegisterGAEvent("PlayerPurchased", playerId, fromRecommend ? "FromRecommend" : "Normal");
		RegisterGAEvent("PlayerPurchasedDay", playerId, PlayerData.DaysFromFirstLaunch.ToString());
	}

	public void RegisterThemesOpened() // Trigger: [Theme Popup: screen display]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("ThemesOpened", PlayerData.DaysFromFirstLaunch.ToString(), "0");
	}

	public void RegisterThemePurchase(string themeId) // Trigger: [Theme Popup: theme bought either by rank or lootbox]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("ThemePurchasedDay", themeId, PlayerData.DaysFromFirstLaunch.ToString());
	}

	public void RegisterDailyRewardActivated() // Trigger: [Daily Reward: Activated]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("DailyRewardActivated", PlayerData.DaysFromFirstLaunch.ToString(), "0");
	}

	public void RegisterHelpOpened() // Trigger: [Help popup opened]
	{
		if (IsStatisticsDisabled) {
			return;
		}

		RegisterGAEvent("HelpOpened", PlayerData.DaysFromFirstLaunch.ToString(), "0");
	}

	/// <summary>
	/// Sends a snapshot of coins, play counts and record scores once per day number. Day 0 or below
	/// is skipped, and DailyCoinsDay holds the last day reported: with DailyCoinsDay at 3, day 3
	/// returns, while day 5 sends all six events and stores 5.
	/// </summary>
	public void RegisterDailyValues()
	{
		if (PlayerData.DaysFromFirstLaunch <= 0) {
			return;
		}

		if (PlayerData.DaysFromFirstLaunch <= PlayerData.DailyCoinsDay) {
			return;
		}

		RegisterGAEvent("DailyCoins", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.CoinsCount);
		RegisterGAEvent("DailyArcadePlays", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.ArcadePlaysCount);
		RegisterGAEvent("DailyHellPlays", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.HellPlaysCount);
		RegisterGAEvent("DailyTotalPlays", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.TotalPlaysCount);

		RegisterGAEvent("DailyArcadeRecord", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.ArcadeRecordScore);
		RegisterGAEvent("DailyHellRecord", PlayerData.DaysFromFirstLaunch.ToString(), PlayerData.HellRecordScore);

		// Stored even when RegisterGAEvent dropped the hits because analytics is disabled, so
		// those days are not resent later.
		PlayerData.DailyCoinsDay = PlayerData.DaysFromFirstLaunch;
	}

	// Register methods

	private void RegisterGAEvent(string eventCategory, string eventTitle, int eventLabel)
	{
		// Numeric labels are sent as their decimal strings.
		RegisterGAEvent(eventCategory, eventTitle, eventLabel.ToString());
	}

	/// <summary>
	/// Every event ends here: category, title and label map to the hit's event category, action and
	/// label.
	/// </summary>
	private void RegisterGAEvent(string eventCategory, string eventTitle, string eventLabel)
	{
		if (!BuildConfigurator.Instance.Common.GoogleAnalyticsEnabled) {
			return;
		}

		var eventHit = new EventHitBuilder()
			.SetEventCategory(eventCategory)
			.SetEventAction(eventTitle)
			.SetEventLabel(eventLabel);

		// Dimensions are added per hit, so the A/B state current at send time is the one reported.
		SetGADimensions(eventHit);

		gaTracker.LogEvent(eventHit);
	}

	private Dictionary<string, string> AddDayToParams(Dictionary<string, string> param)
	{
		if (param == null) {
			param = new Dictionary<string, string>();
		}

		var day = PlayerData.DaysFromFirstLaunch;
		if (day >= 0) {
			param.Add("Day", day.ToString());
		}

		return param;
	}
}
