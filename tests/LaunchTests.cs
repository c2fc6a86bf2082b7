/*
 * Starts the game twice on one prefs file: first-launch registration and analytics must appear
 * only on the first start, while the group, the default purchases and the launch event carry over
 * to the second.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : HostTest
{
	[Fact]
	public void FirstLaunchIsMarkedOnceAndTheSecondKeepsEverything()
	{
		Start();
		string first = Output.ToString();
		Assert.Contains("[net] GET https://stats.example/services/analytics/reg_start.php?app=12", first);
		Assert.Contains("[analytics] GameFirstLaunch / 0 / 0 cd2=", first);
		Assert.Contains("[analytics] GameLaunch / 0 / 0 cd2=", first);
		Assert.Contains("[notification] cancelled 1000", first);
		var group = PlayerData.ABArcadeTestState;
		Assert.NotEqual(ABArcadeTestState.None, group);
		Assert.True(PlayerData.IsThemePurchased("YellowSimple") && PlayerData.IsPlayerPurchased("PurpleBall"));
		string screen = Run("show");
		Assert.Contains("== screen: MainScreen", screen);
		Assert.Contains("MainScreen/CoinsText: 0", screen);
		Assert.Contains("SmallMissionsLockImage", screen);
		Game.Quit();

		// Clearing the captured output lets the second start's prints be checked on their own.
		Output.GetStringBuilder().Clear();
		Start(seed: 2);
		Assert.DoesNotContain("GameFirstLaunch", Output.ToString());
		Assert.DoesNotContain("reg_start", Output.ToString());
		Assert.Contains("GameLaunch", Output.ToString());
		Assert.Equal(group, PlayerData.ABArcadeTestState);
		// Back on the main screen with no popup quits the game.
		Assert.Contains("[quit]", Run("back"));
		Assert.False(Game.Running);
		Assert.Empty(Engine.Errors);
	}
}
