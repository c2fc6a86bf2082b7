/*
 * Checks engine-level behaviour the game relies on: the hierarchy order of manager children,
 * deferred removal on Clear, prefs persistence across a session reload, references inside cloned
 * objects, timed hole opening and a popup countdown cancelled by a click. Each test starts a fresh
 * session and reads named members through Scene.Get where it needs them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in and the add-on replacements, as the game's own code uses them.</summary>
public class EngineTests : HostTest
{
	[Fact]
	public void ManagersListTheirChildrenInHierarchyOrder()
	{
		Start();
		// Tasks come back in the order they appear in the hierarchy.
		Assert.Equal(new[] { "ScoreFive", "CoinsTen", "PlayOtherPlayer" }, Singleton<TasksManager>.Instance.Tasks.Take(3).Select(t => t.TaskId));
		Assert.Equal(new[] { "YellowSimple", "BlueNight", "GoldSpecial", "RedPrize" }, Singleton<ThemesPlayersManager>.Instance.Themes.Select(t => t.ThemeId));
		// GetNumber is one-based: index 1 gives 2 and index 2 gives 3.
		Assert.Equal(2, Singleton<ThemesPlayersManager>.Instance.Players[1].GetNumber());
		Assert.Equal(3, Singleton<LevelManager>.Instance.Missions[2].GetNumber());
	}

	[Fact]
	public void ClearRemovesChildrenAtTheEndOfTheFrame()
	{
		Start();
		var parent = new GameObject("parent").transform;
		var child = new GameObject("child");
		child.transform.SetParent(parent);
		// Clear defers removal: the child still exists and is still listed until Game.Frame runs
		// the end of the frame.
		parent.Clear();
		Assert.True(child != null);
		Assert.Single(parent.Cast<Transform>());
		Game.Frame();
		Assert.True(child == null);
		// A destroyed object compares equal to null and converts to false.
		Assert.False(child);
		Assert.Empty(parent.Cast<Transform>());
	}

	[Fact]
	public void DatesAndPlayerDataSurviveAReloadOfThePrefsFile()
	{
		Start();
		// Milliseconds are included, so the round trip has to keep sub-second precision.
		var date = new DateTime(2026, 3, 4, 5, 6, 7, 890);
		PlayerPrefsUtils.SetDateTime("test_date", date);
		PlayerData.CoinsCount = 77;
		PlayerData.ArcadeLastAngle = 12.5f;
		PlayerData.SetThemePurchased("BlueNight");
		// Quit followed by Start on the same prefs path reloads the values from the file.
		Game.Quit();
		Start();
		Assert.Equal(date, PlayerPrefsUtils.GetDateTime("test_date"));
		Assert.Equal(77, PlayerData.CoinsCount);
		Assert.Equal(12.5f, PlayerData.ArcadeLastAngle);
		Assert.True(PlayerData.IsThemePurchased("BlueNight"));
		PlayerPrefsUtils.DeleteDateTime("test_date");
		// A deleted date reads back as DateTime.MinValue.
		Assert.Equal(DateTime.MinValue, PlayerPrefsUtils.GetDateTime("test_date"));
	}

	[Fact]
	public void InstantiatedObjectsPointAtTheirOwnChildren()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		// The themes screen visit creates the PlayerItem clones counted below.
		Run("click MainScreen.OnThemesClicked", "wait 1", "back", "wait 1", "click MainScreen.OnMainArcadeClicked", "wait 2");
		var rings = (System.Collections.Generic.List<Ring>)Scene.Get(GameManager, "rings");
		// Every ring must own a distinct BaseRadius object; a shared reference would shrink the
		// distinct count below the ring count.
		Assert.Equal(rings.Count, rings.Select(r => Scene.Get(r, "BaseRadius")).Distinct().Count());
		foreach (var ring in rings.Take(3))
		{
			Assert.Equal(ring.transform, ((Component)Scene.Get(ring, "BaseRadius")).transform.parent);
			Assert.Same(ring, ((RingAttachedObject)Scene.Get(ring, "Background")).ParentRing);
			foreach (var hole in ring.GetInternalHoles())
				Assert.Equal(hole.transform, ((Component)Scene.Get(hole, "LeftSide")).transform.parent);
		}
		var items = Engine.Objects.Select(o => o.GetComponent<PlayerItem>()).Where(i => i != null && i.name == "PlayerItem(Clone)").ToList();
		// Five PlayerItem(Clone) objects are expected from the themes screen.
		Assert.Equal(5, items.Count);
		foreach (var item in items)
			Assert.Equal(item.transform, ((Component)Scene.Get(item, "PriceBlock")).transform.parent);
	}

	[Fact]
	public void AHoleOpenedOverHalfASecondIsOpenAfterHalfASecondOfFrames()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		PlayerData.MissionsUnlocked = true;
		Run("click MainScreen.OnSmallMissionsClicked", "wait 0.5", "click MissionItem.OnClick 3", "wait 0.5", "click MissionStartPopup.OnPlayClicked", "wait 2");
		var hole = GameManager.Player.ParentRing.GetInternalHoles().First();
		// Closing with zero duration resets the hole to fully closed, so the timing starts from 0.
		hole.CloseHole(0f);
		bool done = false;
		hole.OpenHole(0.5f, () => done = true);
		Run("wait 0.25");
		// Half way through, the open percent only has to lie between 0.3 and 0.7, and the callback
		// has not fired yet.
		Assert.InRange(hole.OpenPercent, 0.3f, 0.7f);
		Assert.False(done);
		Run("wait 0.25");
		// After the full half second the hole is exactly open and the callback has run.
		Assert.Equal(1f, hole.OpenPercent);
		Assert.True(done);
	}

	[Fact]
	public void TheContinueCountdownStoppedByPlayDoesNotCloseThePopupAgain()
	{
		Start();
		PlayerData.TutorialCompleted = true;
		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		TapUntil(() => Run("show").Contains("popups: ContinueGamePopup"));
		string after = Run("wait 1", "click ContinueGamePopup.OnPlayClicked", "wait 6");
		// One recall sound and one button click in the 7 s after play show that the stopped
		// countdown never closes the popup a second time.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(after, "CommonRecall"));
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(after, "ButtonClick"));
	}
}
