/*
 * Bootstraps the game when its Start runs. It switches to the device language if it is supported,
 * assigns an A/B test group, and initialises analytics. It then marks the default theme and player
 * as owned, shows the main screen in regular mode, and registers for notifications.
 */
using UnityEngine;
using BraviNor;

public class ApplicationManager : MonoBehaviour
{
	public const string GameRingsSortingLayer = "GameRings";
	public const string GameWallsSortingLayer = "GameWalls";

	void Start()
	{
		var deviceCulture = SmartLocalization.LanguageManager.Instance.GetDeviceCultureIfSupported();

		if (deviceCulture != null) {
			SmartLocalization.LanguageManager.Instance.ChangeLanguage (deviceCulture);
		}

		SetABTest ();

		Singleton<AnalyticsManager>.Instance.Init();

		// Runs on every start, so the default theme and player count as purchased even on a fresh
		// install.
		PlayerData.SetThemePurchased(ThemesPlayersManager.StartDefaultThemeId);
		PlayerData.SetPlayerPurchased(ThemesPlayersManager.StartDefaultPlayerId);

		ViewManager.GetScreen<MainScreen>().Show(MainScreenShowMode.Regular);

		BraviNor.PlatformUtils.Notifications.RegisterForNotifications();
		PlayerData.RegisteredForNotifications = true;
	}

	/// <summary>
	/// Assigns a group only on first launch and only while none is stored. AlwaysEasy and Wave have
	/// equal odds, since Random.value is below 0.5 about half the time. Later launches keep the
	/// stored group.
	/// </summary>
	private void SetABTest()
	{
		if (Singleton<Bravinor.ConsoleUtils>.Instance.IsFirstLaunch && (PlayerData.ABArcadeTestState == ABArcadeTestState.None))
		{
			if (Random.value < 0.5f)
				PlayerData.ABArcadeTestState = ABArcadeTestState.AlwaysEasy;
			else
				PlayerData.ABArcadeTestState = ABArcadeTestState.Wave;
		}
	}
}
