/*
 * Plays named missions in a developer build with god mode on, then moves the player by hand:
 * Arrive attaches it to a ring as a hole jump would, and Touch puts it just before an object on
 * that object's side. The optional callback to Play changes the level settings before the mission
 * starts, which is how single tests force hole layouts, key rules or rewards. Rings come from the
 * game manager's rings list through Scene.Get.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level rules the missions rest on: goals, final hole and keys, opening and closing, rewards.</summary>
public class MissionRuleTests : HostTest
{
	private List<Ring> Rings { get { return (List<Ring>)Scene.Get(GameManager, "rings"); } }

	private LevelSettings Mission(string id) { return Singleton<LevelManager>.Instance.Missions.First(m => m.MissionId == id); }

	private void Play(string id, System.Action<LevelSettings> change = null)
	{
		Start(developerBuild: true);
		PlayerData.TutorialCompleted = true;
		PlayerData.MissionsUnlocked = true;
		change?.Invoke(Mission(id));
		int number = Mission(id).GetNumber();
		// MissionItem.OnClick takes the mission's one-based number; god mode is switched on once
		// play has begun.
		Run("click MainScreen.OnSmallMissionsClicked", "wait 0.5", $"click MissionItem.OnClick {number}", "wait 0.5", "click MissionStartPopup.OnPlayClicked", "wait 2", "click GameScreen.GodModeClicked");
	}

	/// <summary>Moves the player onto a ring the way a hole jump does.</summary>
	private void Arrive(int ring)
	{
		Rings[ring].AttachToRing(GameManager.Player);
		// The 0.1 s wait lets the game react to the ring change before anything is checked.
		Run("wait 0.1");
	}

	private void Touch(RingObject item)
	{
		GameManager.Player.SetRingRadius(item.RingRadiusType);
		// The player is set 2 degrees before the object's angle; the wait lets the game register
		// the touch.
		GameManager.Player.SetPosition(item.AnglePosition - 2f);
		Run("wait 0.1");
	}

	[Fact]
	public void HolesThatFitNowhereElseArePlacedByTheLoosestRule()
	{
		// Ring 0 gets one hole of size 200 and rings 1 and 2 one hole of size 150 each.
		Play("CycledHoles", m => m.HolesSettingsList = new List<HolesSettings> {
			new HolesSettings { RingsInterval = new FromToInterval { From = 0, To = 0 }, CountOnRadius = new MinMaxInterval { Min = 1, Max = 1 }, Size = new MinMaxInterval { Min = 200, Max = 200 }, SafeZone = 20f },
			new HolesSettings { RingsInterval = new FromToInterval { From = 1, To = 2 }, CountOnRadius = new MinMaxInterval { Min = 1, Max = 1 }, Size = new MinMaxInterval { Min = 150, Max = 150 }, SafeZone = 20f }
		});
		var first = Rings[0].GetInternalHoles().Single();
		var second = Rings[1].GetInternalHoles().Single();
		// The two holes end up exactly 180 degrees apart.
		Assert.Equal(180f, RingObjectUtils.AngleDistance(first, second));
	}

	[Fact]
	public void ReachingTheFinalRingWithCoinsLeftLosesWithoutASecondChance()
	{
		Play("CollectCoins");
		// CollectCoins starts with coins left to collect.
		Assert.True(GameManager.PlayerUncollectedCoins > 0);
		// Arriving on ring 4 with coins left fails the mission straight into the missions popup,
		// with no continue offer.
		Arrive(4);
		string screen = Run("wait 2", "show");
		Assert.Contains("popups: MissionsPopup", screen);
		Assert.DoesNotContain("ContinueGamePopup", screen);
		Assert.False(PlayerData.IsMissionCompleted("CollectCoins"));
	}

	[Fact]
	public void CoinsLeftBehindBehindClosedHolesLose()
	{
		Play("CollectCoins");
		Assert.Equal(HoleManualCloseMode.CloseUsedHole, GameManager.LevelSettings.HolesManualClose);
		Run("wait 1");
		foreach (var hole in Rings[0].GetInternalHoles())
			hole.CloseHole(0f);
		Arrive(1);
		Run("wait 0.4");
		// 0.4 s after arrival the game is already paused, and the missions popup follows.
		Assert.Equal(GameState.Paused, GameManager.GameState);
		Assert.Contains("popups: MissionsPopup", Run("wait 2", "show"));
	}

	[Fact]
	public void DelayedHolesOpenAfterArrivalAndTheUsedOneClosesBehind()
	{
		Play("CollectCoins");
		var holes = Rings[1].GetInternalHoles().ToList();
		// Ring 1's holes start closed.
		Assert.All(holes, h => Assert.Equal(0f, h.OpenPercent));
		foreach (var coin in Rings[1].GetRingObjects<Coin>().ToList())
			Touch(coin);
		Arrive(1);
		// Within 0.9 s after arrival every hole is fully open.
		Run("wait 0.9");
		Assert.All(holes, h => Assert.Equal(1f, h.OpenPercent));
		var used = holes[0];
		Touch(used);
		Run("wait 0.5");
		Assert.Same(Rings[2], GameManager.Player.ParentRing);
		// The hole used for the jump is closed again once the player is on ring 2.
		Assert.Equal(0f, used.OpenPercent);
	}

	[Fact]
	public void AHolePassedByATapClosesBehindAndCoinsLeftThereLoseAtOnce()
	{
		Play("CollectCoins");
		Run("wait 1");
		JumpThroughHole();
		Run("tap", "wait 1");
		var hole = Rings[1].GetInternalHoles().Single();
		JumpThroughHole();
		Run("wait 0.3");
		Assert.Same(Rings[2], GameManager.Player.ParentRing);
		Assert.Equal(0f, hole.OpenPercent);
		Assert.Equal(GameState.Paused, GameManager.GameState);
		// The failure event names the mission and ring 2.
		Assert.Contains("MissionFailedRing / CollectCoins / 2", Run("wait 2"));
	}

	[Fact]
	public void KeysOpenTheirRingAndAllHolesCloseBehind()
	{
		// Holes stay closed until a key opens them, and all holes of a ring close once the player
		// leaves it.
		Play("RemoteKey", m => { m.HolesAutoChangeState = HoleAutoChangeStateMode.Manual; m.HolesManualOpen = HoleManualOpenMode.Key; m.HolesManualClose = HoleManualCloseMode.CloseAllHoles; });
		var ring = GameManager.Player.ParentRing;
		Assert.All(ring.GetInternalHoles(), h => Assert.Equal(0f, h.OpenPercent));
		Touch(ring.GetRingObjects<HoleKey>().Single());
		// One key opens every internal hole of its ring at once.
		Assert.All(ring.GetInternalHoles(), h => Assert.Equal(1f, h.OpenPercent));
		Arrive(1);
		Assert.All(ring.GetInternalHoles(), h => Assert.Equal(0f, h.OpenPercent));
	}

	[Fact]
	public void OnlyTheRemoteKeyOpensTheFinalHole()
	{
		Play("RemoteKey");
		var final = Rings[3].GetInternalHoles().Single(h => h.HoleForFinal);
		Arrive(3);
		foreach (var key in Rings[3].GetRingObjects<HoleKey>().ToList())
			Touch(key);
		// Keys on ring 3 itself leave its final hole closed.
		Assert.Equal(0f, final.OpenPercent);
		Arrive(1);
		Touch(Rings[1].GetRingObjects<HoleKey>().Single(k => k.FinalHoleKey));
		// Only the key flagged FinalHoleKey, found on ring 1, opens it.
		Assert.Equal(1f, final.OpenPercent);
	}

	[Fact]
	public void CycledHolesOpenAfterTheirDelayAndCloseAgain()
	{
		Play("CycledHoles");
		var hole = Rings[0].GetInternalHoles().First();
		var seen = new List<float>();
		for (int i = 0; i < 40; i++)
			seen.Add(Run("wait 0.1") == null ? -1f : hole.OpenPercent);
		int closed = seen.IndexOf(0f);
		// closed is the first sample at 0; at least one fully open sample must come before it.
		Assert.True(closed > 0 && seen.Take(closed).Contains(1f));
		// The closed stretch lasts 8 to 11 samples, about one second, before the hole opens again.
		Assert.InRange(seen.Skip(closed).TakeWhile(p => p == 0f).Count(), 8, 11);
		Assert.Contains(1f, seen.Skip(closed));
	}

	[Fact]
	public void AnOutwardMissionStartsInsideAndIsWonOnTheOutermostRing()
	{
		Play("Outward");
		// Outward starts on ring 4, and ring 0 is the final ring.
		Assert.Equal(4, GameManager.Player.ParentRing.IndexFromStart);
		Assert.Equal(0, GameManager.LevelSettings.FinalRingIndex);
		Assert.True(Rings[0].IsFinalRing);
		Assert.Contains(Rings[0].GetInternalHoles(), h => h.HoleForFinal);
		Assert.Contains("RingsTillFinishText: 4", Run("show"));
		// Up to 12 outward jumps are tried; the loop stops as soon as the game leaves Playing.
		for (int i = 0; i < 12 && GameManager.GameState == GameState.Playing; i++)
			JumpThroughHole(outward: true);
		Assert.True(PlayerData.IsMissionCompleted("Outward"));
	}

	[Fact]
	public void TheFirstWinGivesThePlayerThenTheThemeThenCoins()
	{
		// The reward theme becomes the third theme and the coin goals are removed, so only
		// reaching the final ring matters.
		Play("CollectCoins", m => { m.RewardTheme = Singleton<ThemesPlayersManager>.Instance.Themes[2]; m.SpecialGoal = LevelSpecialGoal.None; m.CheckCoinsOnEachRing = false; });
		Touch(GameManager.Player.ParentRing.GetRingObjects<Coin>().First());
		int collected = GameManager.PlayerCollectedCoinsFinal;
		Assert.Equal(1, collected);
		Arrive(4);
		Assert.True(PlayerData.IsMissionCompleted("CollectCoins"));
		// The first win gives the mission's player but not yet the theme, plus the collected
		// coins.
		Assert.True(PlayerData.IsPlayerPurchased("StarPrize"));
		Assert.False(PlayerData.IsThemePurchased("GoldSpecial"));
		Assert.Equal(collected, PlayerData.CoinsCount);
		Assert.Contains("RewardImage(StarPrizeIcon)", Run("wait 2", "show"));

		// Deleting the mission state key makes the next win count as a first win again.
		PlayerPrefs.DeleteKey("MissionState_CollectCoins");
		GameManager.WinGameReachingFinal();
		Assert.True(PlayerData.IsThemePurchased("GoldSpecial"));
		// The second win gives the theme and the collected coins again.
		Assert.Equal(2 * collected, PlayerData.CoinsCount);

		PlayerPrefs.DeleteKey("MissionState_CollectCoins");
		GameManager.WinGameReachingFinal();
		// With player and theme both owned, a win adds a 50 coin bonus to the collected coins.
		Assert.Equal(3 * collected + 50, PlayerData.CoinsCount);

		GameManager.WinGameReachingFinal();
		// With the state key kept, a further win adds only the collected coins and no bonus.
		Assert.Equal(4 * collected + 50, PlayerData.CoinsCount);
	}
}
