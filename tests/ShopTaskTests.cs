/*
 * Plays the shop and the first task through the UI. ShopTests buys a theme with limited coins,
 * sees a dearer one refused, picks a granted player, and checks that the next arcade run uses both
 * choices. TaskTests plays the first task from a fresh developer build through the tutorial. It
 * checks the reward, the missions unlock and the next task, and that the missions highlight is
 * gone after a restart.
 */
using UnityEngine;
using Xunit;

public class ShopTests : HostTest
{
	[Fact]
	public void BuyingTakesThePriceAndTheNextRunUsesTheChoice()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		// 250 coins cover the 200 price of the second theme but not the third. The third is
		// refused with a shake and no charge.
		PlayerData.CoinsCount = 250;
		Game.Quit();
		Start();
		string players = Run("click MainScreen.OnThemesClicked", "wait 1", "show");
		Assert.Contains("ThemesPopup/ProgressText: 1/5", players);
		string themes = Run("click ThemesPopup.OnThemesTabClicked", "show");
		Assert.Contains("ThemesPopup/ProgressText: 1/4", themes);
		Assert.Contains("ThemesPopup/PriceText: 200", themes);

		string refused = Run("click ThemeItem.OnClick 3", "wait 1", "click ThemePurchasePopup.OnPurchaseClicked", "show");
		Assert.Contains("(the screen shakes)", refused);
		Assert.Equal(250, PlayerData.CoinsCount);
		Assert.False(PlayerData.IsThemePurchased("GoldSpecial"));

		Run("wait 1", "click ThemePurchasePopup.OnBackClicked", "wait 1", "click ThemeItem.OnClick 2", "wait 1", "click ThemePurchasePopup.OnPurchaseClicked", "wait 1");
		// 250 less 200 leaves 50, and the bought theme becomes the default.
		Assert.Equal(50, PlayerData.CoinsCount);
		Assert.True(PlayerData.IsThemePurchased("BlueNight"));
		Assert.Equal("BlueNight", PlayerData.DefaultThemeId);
		Assert.Contains("ThemesPopup/ProgressText: 2/4", Run("show"));
		string owned = Run("click ThemeItem.OnClick 2", "wait 1", "show");
		Assert.Contains("ThemePurchasePopup shows: UnlockButton", owned);
		Assert.DoesNotContain("ThemePurchasePopup/PriceText", owned);
		Run("click ThemePurchasePopup.OnBackClicked", "wait 1");

		Run("click ThemesPopup.OnPlayerTabClicked", "click PlayerItem.OnClick 1", "wait 1", "click PlayerPurchasePopup.OnBackClicked", "wait 1");
		// GoldCoin is granted directly, then picked from the list by its item index.
		PlayerData.SetPlayerPurchased("GoldCoin");
		Run("click ThemesPopup.OnBackClicked", "wait 1", "click MainScreen.OnThemesClicked", "wait 1", "click PlayerItem.OnClick 3", "click ThemesPopup.OnBackClicked", "wait 1");
		Assert.Equal("GoldCoin", PlayerData.DefaultPlayerId);
		Assert.Contains("PlayerIcon(GoldCoinIcon)", Run("show"));
		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		Assert.Equal("BlueNight", GameManager.Player.ParentRing.GameTheme.ThemeId);
		Assert.Equal("GoldCoin(Clone)", GameManager.Player.gameObject.name);
		Assert.Empty(Engine.Errors);
	}
}

public class TaskTests : HostTest
{
	[Fact]
	public void ACompletedTaskPaysUnlocksMissionsAndTheNextTaskStarts()
	{
		Start(developerBuild: true);
		Run("click MainScreen.OnMainArcadeClicked", "wait 4.5", "click StaticTutorialPopup.OnCloseClicked", "wait 2");
		Assert.Contains("ActiveTaskText: Score 5", Run("show"));
		// God mode is on only for the five jumps and is switched off again. The taps then go on
		// until the game is finished or the continue popup appears.
		Run("click GameScreen.GodModeClicked");
		for (int i = 0; i < 5; i++)
			JumpThroughHole();
		Run("click GameScreen.GodModeClicked", "wait 0.5");
		TapUntil(() => GameManager.GameState == GameState.Finished || Run("show").Contains("popups: ContinueGamePopup"));
		string screen = Run("wait 6.5", "show");
		Assert.Contains("popups: TaskCompletedPopup", screen);
		Assert.Contains("TaskCompletedPopup/RewardCoinsText: 100", screen);
		Assert.Contains("MainScreen/ProgressBarText: Collect 10 coins in one run (0/10)", screen);
		Assert.Contains("SmallMissionsPlayImage", screen);
		Assert.True(PlayerData.MissionsUnlocked);
		// The task reward of 100 is paid on top of the coins the run collected.
		Assert.Equal(100 + GameManager.PlayerCollectedCoinsFinal, PlayerData.CoinsCount);
		Assert.Contains("[analytics] TaskCompleted / ScoreFive", Output.ToString());
		Run("wait 1", "click TaskCompletedPopup.OnCloseClicked", "wait 1");
		string main = Run("show");
		Assert.DoesNotContain("TaskCompletedPopup", main);
		Assert.Contains("MissionsHighlight", main);
		Game.Quit();
		Start();
		Assert.DoesNotContain("MissionsHighlight", Run("wait 1", "show"));
	}
}
