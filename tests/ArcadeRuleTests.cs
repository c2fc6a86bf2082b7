/*
 * Checks the rules of arcade runs by driving the game through text commands: clicks on named
 * screen handlers, taps, waits, and show, whose returned screen text is searched. Most tests start
 * a developer build, mark the tutorial done, enter the arcade from the main screen and wait two
 * seconds before acting. Enemies are placed by hand from prefabs held by the enemies manager.
 * Prefs and shared level settings are changed between steps, so the order of these calls matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the arcade and hell runs rest on.</summary>
public class ArcadeRuleTests : HostTest
{
	/// <summary>
	/// Optional god mode is turned on through the GameScreen handler only after the two-second
	/// wait, once the run has opened.
	/// </summary>
	private void StartRun(bool godMode = false)
	{
		Start(developerBuild: true);
		PlayerData.TutorialCompleted = true;
		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		if (godMode)
			Run("click GameScreen.GodModeClicked");
	}

	/// <summary>
	/// T must be CircleEnemy or OneSidedSawEnemy, as every other enemy is cast to the saw. Without
	/// speedSettings the speed is fixed: StartSpeed's Min and Max get speed cut to an int while
	/// MaxSpeed keeps the float, so 30 gives 30 throughout but 30.7 would start at 30 under a cap
	/// of 30.7.
	/// </summary>
	private T Spawn<T>(string prefab, Ring ring, RingRadiusType radius, float angle, RingMovingType moving = RingMovingType.Normal, float speed = 0f, SpeedSettings? speedSettings = null) where T : BaseEnemy
	{
		var enemy = Object.Instantiate((GameObject)Scene.Get(Scene.Get(GameManager, "EnemiesManager"), prefab)).GetComponent<T>();
		var settings = new EnemyIntervalSettings { SpeedSettings = speedSettings ?? new SpeedSettings { StartSpeed = new MinMaxInterval { Min = (int)speed, Max = (int)speed }, MaxSpeed = speed } };
		if (enemy is CircleEnemy ball)
			ball.InitBallEnemy(settings, moving, 0);
		else
			((OneSidedSawEnemy)(BaseEnemy)enemy).InitOneSidedSawEnemy(settings, 0);
		enemy.SetRingRadius(radius);
		enemy.SetPosition(angle);
		ring.AttachToRing(enemy, false);
		return enemy;
	}

	[Fact]
	public void ATapSwitchesSidesAndPassingAHoleScoresAndSpeedsUpByRing()
	{
		StartRun(godMode: true);
		var player = GameManager.Player;
		float speed = player.AngleSpeed;
		Run("tap", "wait 0.2");
		Assert.Equal(RingRadiusType.Internal, player.RingRadiusType);
		Run("tap", "wait 0.2");
		Assert.Equal(RingRadiusType.External, player.RingRadiusType);
		// The speed was read before the taps, so the rise is measured against the run's starting
		// speed.
		JumpThroughHole();
		Assert.Equal(1, GameManager.PlayerScore);
		Assert.True(player.AngleSpeed > speed);
		Assert.Contains("ScoreNoRecordText: 1", Run("show"));
	}

	[Fact]
	public void AnEnemySpeedingUpByTimeReachesItsMaximumAtTheGivenTime()
	{
		StartRun(godMode: true);
		var ring = GameManager.Player.ParentRing.NextRing.NextRing;
		var enemy = Spawn<CircleEnemy>("CircleEnemyPrefab", ring, RingRadiusType.External, 0f, speedSettings: new SpeedSettings {
			SpeedType = MoveableSpeedType.DynamicByTime, StartSpeed = new MinMaxInterval { Min = 20, Max = 20 }, MaxSpeed = 60f, MaxSpeedTime = 2f });
		Assert.Equal(20f, enemy.AngleSpeed);
		// From 20 to the cap of 60 over MaxSpeedTime 2 s, a straight ramp is at 40 after 1 s,
		// inside the 35 to 45 range; by 2.1 s it must sit exactly at 60.
		Run("wait 1");
		Assert.InRange(enemy.AngleSpeed, 35f, 45f);
		Run("wait 1.1");
		Assert.Equal(60f, enemy.AngleSpeed);
	}

	[Fact]
	public void CoinsCountTwiceForACoinsX2PlayerAndAShieldTakesOneHit()
	{
		Start(developerBuild: true);
		PlayerData.TutorialCompleted = true;
		PlayerData.SetPlayerPurchased("GoldCoin");
		PlayerData.DefaultPlayerId = "GoldCoin";
		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		// GoldCoin is bought and set as default before the run opens, so one coin counts as 2 in
		// the run and in the saved total.
		GameManager.IncreasePlayerCoins();
		Assert.Equal(2, GameManager.PlayerCollectedCoinsFinal);
		Assert.Equal(2, PlayerData.CoinsCount);
		Game.Quit();

		Start(developerBuild: true);
		PlayerData.SetPlayerPurchased("ShieldCube");
		PlayerData.DefaultPlayerId = "ShieldCube";
		Run("click MainScreen.OnMainArcadeClicked", "wait 2");
		var player = GameManager.Player;
		// The first hit, 8 degrees from the player on its own side, is taken by the shield and
		// leaves the player in god mode; after 2 s that protection is gone and the same hit pauses
		// the game.
		Spawn<CircleEnemy>("CircleEnemyPrefab", player.ParentRing, RingRadiusType.External, player.AnglePosition + 8f);
		Run("wait 0.3");
		Assert.Equal(GameState.Playing, GameManager.GameState);
		Assert.True(player.IsGodMode);
		Run("wait 2");
		Spawn<CircleEnemy>("CircleEnemyPrefab", player.ParentRing, RingRadiusType.External, player.AnglePosition + 8f);
		Run("wait 0.3");
		Assert.Equal(GameState.Paused, GameManager.GameState);
	}

	[Fact]
	public void AnEnemyKillsUnlessTheLevelOnlySlowsThePlayer()
	{
		StartRun();
		var player = GameManager.Player;
		// Level settings are shared, so the finally restores Die even if an assertion fails; the
		// second spawn then checks that a hit pauses the game and later offers the continue popup.
		GameManager.LevelSettings.PlayerCollideEnemyMode = PlayerCollideEnemyMode.Slowing;
		try
		{
			Spawn<CircleEnemy>("CircleEnemyPrefab", player.ParentRing, RingRadiusType.External, player.AnglePosition + 8f);
			Run("wait 0.3");
			Assert.Equal(GameState.Playing, GameManager.GameState);
		}
		finally
		{
			GameManager.LevelSettings.PlayerCollideEnemyMode = PlayerCollideEnemyMode.Die;
		}
		Spawn<CircleEnemy>("CircleEnemyPrefab", player.ParentRing, RingRadiusType.External, player.AnglePosition + 8f);
		Run("wait 0.3");
		Assert.Equal(GameState.Paused, GameManager.GameState);
		Assert.Contains("popups: ContinueGamePopup", Run("wait 1", "show"));
	}

	[Fact]
	public void ANewRecordShowsTheRecordPopupAndTheMarksOfTheLastRun()
	{
		Start(developerBuild: true);
		PlayerData.TutorialCompleted = true;
		PlayerData.ArcadeRecordScore = 1;
		PlayerData.ArcadeRecordRing = 1;
		PlayerData.ArcadeLastRing = 1;
		// Angle 180 puts the last-result mark on the internal side, unlike the angles below 90 or
		// above 270 that the next test uses for the external side.
		PlayerData.ArcadeLastAngle = 180f;
		Run("click MainScreen.OnMainArcadeClicked", "wait 2", "click GameScreen.GodModeClicked");
		var marks = GameManager.Player.ParentRing.NextRing.GetRingObjects<VisualMark>().ToList();
		Assert.Equal(new[] { VisualMarkType.Record, VisualMarkType.LastResult }, marks.Select(m => m.MarkType));
		Assert.Equal(RingRadiusType.Internal, marks[1].RingRadiusType);
		JumpThroughHole();
		JumpThroughHole();
		Assert.True(GameManager.isNewRecord);
		Assert.Contains("[sound] RecordGame", Output.ToString());
		Run("click GameScreen.GodModeClicked", "wait 0.2");
		GameManager.LoseGame(LoseCause.LevelGoalNotReached);
		string screen = Run("wait 2", "show");
		Assert.Contains("popups: RecordPopup", screen);
		Assert.Contains("RecordPopup/RecordScoreText: 2", screen);
		Assert.Equal(2, PlayerData.ArcadeRecordScore);
	}

	[Fact]
	public void AMarkOnTheExternalSideKeepsClearOfTheHolesInThatWall()
	{
		// The same seed on fresh prefs gives the same holes; the second run puts the mark on one.
		float angle = 0f;
		for (int run = 0; run < 2; run++)
		{
			Game?.Quit();
			System.IO.File.Delete(PrefsPath);
			Start(developerBuild: true);
			PlayerData.TutorialCompleted = true;
			PlayerData.ArcadeLastRing = 1;
			PlayerData.ArcadeLastAngle = angle;
			Run("click MainScreen.OnMainArcadeClicked", "wait 2");
			var holes = GameManager.Player.ParentRing.NextRing.GetExternalHoles().ToList();
			Assert.True(run == 0 || holes.Any(h => h.AnglePosition == angle));
			// The first hole angle below 90 or above 270 degrees becomes the last angle for the
			// second run, so its mark is asked for right on an external hole.
			angle = holes.Select(h => h.AnglePosition).First(a => a < 90f || a > 270f);
		}
		var ring = GameManager.Player.ParentRing.NextRing;
		var mark = ring.GetRingObjects<VisualMark>().Single();
		Assert.Equal(RingRadiusType.External, mark.RingRadiusType);
		Assert.DoesNotContain(ring.GetExternalHoles(), h => RingObjectUtils.IsTouched(h.AnglePosition, h.BaseAngleSize, mark.AnglePosition, mark.BaseAngleSize));
	}

	[Fact]
	public void TheWaveGroupCyclesItsArcadeLevelsAndAlwaysEasyKeepsTheFirst()
	{
		Start();
		var levels = Singleton<LevelManager>.Instance;
		PlayerData.ABArcadeTestState = ABArcadeTestState.Wave;
		PlayerData.ABArcadeTestWaveIndex = 0;
		// Every read of MissionId moves the wave on, so ten reads from index 0 give the listed
		// order; under AlwaysEasy repeated reads stay on Arcade0.
		var order = Enumerable.Range(0, 10).Select(i => levels.Arcade.MissionId).ToArray();
		Assert.Equal(new[] { "Arcade0", "Arcade1", "Arcade0", "Arcade2", "Arcade1", "Arcade3", "Arcade2", "Arcade1", "Arcade0", "Arcade0" }, order);
		PlayerData.ABArcadeTestState = ABArcadeTestState.AlwaysEasy;
		Assert.Equal("Arcade0", levels.Arcade.MissionId);
		Assert.Equal("Arcade0", levels.Arcade.MissionId);
	}

	[Fact]
	public void EnemiesThatWouldLeaveNoWayThroughAreHidden()
	{
		StartRun(godMode: true);
		var player = GameManager.Player;
		var ring = player.ParentRing;
		// With incident detection on, a ball 30 degrees on the external side and a pendulum saw 40
		// degrees on the internal side, both at speed 30, leave no way through; the exclusive-or
		// requires exactly one of them to be hidden.
		GameManager.LevelSettings.DisableIncidentsDetecting = false;
		var outer = Spawn<CircleEnemy>("CircleEnemyPrefab", ring, RingRadiusType.External, player.AnglePosition + 30f, RingMovingType.Normal, 30f);
		var inner = Spawn<OneSidedSawEnemy>("OneSidedSawEnemyPrefab", ring, RingRadiusType.Internal, player.AnglePosition + 40f, RingMovingType.Pendulum, 30f);
		Run("wait 0.05");
		Assert.True(outer.IsHided ^ inner.IsHided);
	}
}
