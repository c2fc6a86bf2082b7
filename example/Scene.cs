// The host's part of the Unity editor: it builds the scene the engine would load (every manager,
// both screens, every popup, their UI objects and the prefabs) with the inspector values written
// out. Missing art is a blank placeholder sprite or clip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bravinor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in one static pass. Build resets the prefab cache and the prefab root, and
/// Players and Prefab read both, so Build must start before either is used. Most objects are made
/// by the reflection filler (Add, Fill, Make), and the explicit code around it then overwrites
/// chosen fields.
/// </summary>
public static class Scene
{
	/// <summary>
	/// DeclaredOnly makes each lookup see one class level only, so AllFields and FieldOf walk
	/// BaseType themselves to reach inherited private fields.
	/// </summary>
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>Fields set at run time or pointing at scene data, which the filler leaves alone.</summary>
	private static readonly HashSet<string> NotFilled = new HashSet<string> { "Ring.PlayerTrailHolder", "RingAttachedObject.parentRing" };

	/// <summary>Objects that start inactive in the editor.</summary>
	private static readonly HashSet<string> StartInactive = new HashSet<string> {
		"blockerImage", "bannerImage", "MissionsHighlight", "TutorialOverlay", "TutorialOverlayUI", "FinalRingMarkInside",
		"FinalRingMarkOutside", "ActiveTaskBlock", "GodModeText", "ComeTomorrowBlock", "DeathEffect", "ShieldEffect"
	};

	/// <summary>Parts that sit inside another part of their owner, so hiding that part hides them too.</summary>
	private static readonly Dictionary<string, string> Inside = new Dictionary<string, string> {
		{ "MissionStartPopup.RecommendedPlayerIcon", "RecommendedPlayerBlock" }, { "MissionStartPopup.RecommendedPlayerDescription", "RecommendedPlayerBlock" },
		{ "MainScreen.ProgressBarText", "ProgressBar" }, { "MainScreen.ProgressBarFillImage", "ProgressBar" }, { "MainScreen.ProgressBarRewardIcon", "ProgressBar" },
		{ "BaseRewardPopup.RewardCoinsText", "CoinsBlock" }, { "ThemePurchasePopup.PriceBlock", "PriceButton" }, { "PlayerPurchasePopup.PriceBlock", "PriceButton" },
		{ "TutorialManager.TutorialText", "TutorialOverlayUI" }, { "TutorialManager.TutorialButton", "TutorialOverlayUI" }
	};

	/// <summary>
	/// A separate inactive holder, not parented to the scene root, so activating the scene does not
	/// activate prefabs or player templates.
	/// </summary>
	private static Transform prefabsRoot;
	/// <summary>
	/// Prefab objects keyed by type name; every field asking for the same prefab gets the same
	/// object.
	/// </summary>
	private static Dictionary<string, GameObject> prefabs;

	/// <summary>Builds the scene under an inactive root; activating the root loads it.</summary>
	public static GameObject Build(bool developerBuild)
	{
		// A fresh cache on each Build, so prefabs from an earlier build are never handed out
		// again.
		prefabs = new Dictionary<string, GameObject>();
		var root = new GameObject("Scene");
		// The root stays inactive while every child is added and filled; the caller activates it
		// once the whole tree exists.
		root.SetActive(false);
		prefabsRoot = new GameObject("Prefabs").transform;
		prefabsRoot.gameObject.SetActive(false);

		Add<Camera>(root.transform, "Main Camera").orthographicSize = 5f;

		var build = Add<BuildSettings>(root.transform, "BuildSettings");
		build.DeveloperBuild = developerBuild;
		build.ShowFPS = developerBuild;
		build.StatisticsCollection = true;

		Add<ConsoleUtils>(root.transform, "ConsoleUtils").appId = 12;
		Add<AnalyticsManager>(root.transform, "AnalyticsManager");
		Add<NotificationManager>(root.transform, "NotificationManager");
		Add<PlayerController>(root.transform, "PlayerController");
		Add<FrameRateCounter>(root.transform, "FrameRateCounter");
		Add<ApplicationManager>(root.transform, "ApplicationManager");
		Add<RingTexturesManager>(root.transform, "RingTexturesManager");

		var prices = Add<PricesManager>(root.transform, "PricesManager");
		prices.StandartThemePrice = 200;
		prices.SpecialThemePrice = 1000;
		prices.MissionReward = 50;

		var audio = Add<AudioManager>(root.transform, "AudioManager");
		// One placeholder clip per SoundType member, named after it, in the order Enum.GetNames
		// returns (by underlying value).
		audio.sounds = Enum.GetNames(typeof(SoundType)).Select(n => new AudioClip { name = n }).ToArray();
		audio.music = new AudioClip { name = "Music" };

		// The canvas gets a RectTransform, so ViewManager, ScreenLock and all their filled parts
		// are built as UI children, because Add checks the parent for a RectTransform.
		var canvas = Ui("Canvas", root.transform);
		canvas.gameObject.AddComponent<Canvas>();
		Add<ViewManager>(canvas, "ViewManager");
		Add<ScreenLock>(canvas, "ScreenLock");

		var themesPlayers = Add<ThemesPlayersManager>(root.transform, "ThemesPlayersManager");
		var themes = Themes(root.transform);
		var players = Players();
		// Add has already run the filler on these fields; Set replaces whatever it put there with
		// the real containers.
		Set(themesPlayers, "ThemesContainer", themes);
		Set(themesPlayers, "PlayersContainer", players);
		// Indices follow creation order in Themes and Players: theme[1] is BlueNight and theme[3]
		// RedPrize; player[1] is ShieldCube, player[2] GoldCoin, player[3] MagnetBall and
		// player[4] StarPrize.
		var theme = themes.Cast<Transform>().Select(t => t.GetComponent<GameTheme>()).ToList();
		var player = players.Cast<Transform>().Select(t => t.GetComponent<AbstractPlayer>()).ToList();

		// Levels and Tasks refer to themes and players by index, so they must run after both lists
		// exist.
		Levels(Add<LevelManager>(root.transform, "LevelManager"), theme, player);
		Tasks(Add<TasksManager>(root.transform, "TasksManager"), theme, player);

		var daily = Add<DailyRewardManager>(root.transform, "DailyRewardManager");
		daily.Prizes = new List<DailyRewardPrize> {
			new DailyRewardPrize { CoinsCount = 50, Chance = 5f },
			new DailyRewardPrize { CoinsCount = 150, Chance = 3f },
			new DailyRewardPrize { PlayerPrize = player[2], Chance = 1f },
			new DailyRewardPrize { ThemePrize = theme[1], Chance = 1f }
		};

		var game = Add<GameManager>(root.transform, "GameManager");
		// ScreenShaker and TutorialManager are reached through GameManager's own fields, which the
		// filler created as child objects inside Add.
		var shaker = (ScreenShaker)Get(game, "ScreenShaker");
		Set(shaker, "objectsToShake", new[] { (Transform)Get(game, "RingsContainer") });
		var tutorial = (TutorialManager)Get(game, "TutorialManager");
		// Three UI children, Mask0 to Mask2; their names start with "Mask", so the deactivation
		// loop below switches them off.
		Set(tutorial, "Masks", Enumerable.Range(0, 3).Select(i => Child(tutorial.transform, "Mask" + i, true)).ToList());

		// The first object carrying a ViewManager, which is the one added under the Canvas.
		var view = Engine.Objects.Select(o => o.GetComponent<ViewManager>()).First(v => v != null);
		// The filled Body of the settings popup becomes the parent of the sound and music
		// switches.
		var settings = ((Component)Get(Get(view, "SettingsPopup"), "Body")).transform;
		Switch<SoundButton>(settings, "Sound");
		Switch<MusicButton>(settings, "Music");
		Label(((Component)Get(view, "MainScreen")).transform, "PlayLabel", "main_Play");
		Label(((Component)Get(view, "MissionsPopup")).transform, "MissionsTitle", "main_Missions");
		// The arcade intro has no title; only the mission intro has one.
		var arcadeIntro = Get(Get(view, "GameScreen"), "FakeArcadeBlock");
		// The filled title object is destroyed, and the field is cleared as well so it no longer
		// refers to the destroyed object.
		UnityEngine.Object.Destroy(((Component)Get(arcadeIntro, "TitleText")).gameObject);
		Set(arcadeIntro, "TitleText", null);
		// Fetches the shared MissionItem prefab, creating it here if no field has asked for it
		// yet, and colours that template; completed items are tinted green.
		var missionItem = Prefab("MissionItem").GetComponent<MissionItem>();
		Set(missionItem, "NotCompletedColor", Color.white);
		Set(missionItem, "CompletedColor", new Color(0.3f, 0.8f, 0.3f, 1f));

		// Runs after everything else, so objects made by the filler are covered too: every screen,
		// popup and shaker, the names in StartInactive, and any object whose name starts with
		// "Mask" start inactive. It iterates over a snapshot array.
		foreach (var go in Engine.Objects.ToArray())
		{
			if (go.GetComponent<BaseScreen>() != null || go.GetComponent<BasePopup>() != null || go.GetComponent<ScreenShaker>() != null
				|| StartInactive.Contains(go.name) || go.name.StartsWith("Mask"))
				go.SetActive(false);
		}
		// Every Button on an object named "Background" starts disabled. Session refuses clicks on
		// the OnCloseClicked handlers wired to such buttons until they are enabled again.
		foreach (var button in Engine.Objects.Where(o => o.GetComponent<Button>() != null && o.name == "Background").Select(o => o.GetComponent<Button>()))
			button.enabled = false;
		return root;
	}

	/// <summary>
	/// Adds a SwitchButton under parent; index 0 of its sprite list is the Off sprite and index 1
	/// the On sprite, e.g. SoundOff and SoundOn.
	/// </summary>
	private static void Switch<T>(Transform parent, string name) where T : SwitchButton
	{
		var button = Add<T>(parent, name + "Button");
		Set(button, "stateSprites", new List<Sprite> { new Sprite { name = name + "Off" }, new Sprite { name = name + "On" } });
	}

	private static void Label(Transform parent, string name, string key)
	{
		// A UI child with a Text and a LocalizedText carrying the localization key.
		var label = Child(parent, name, true);
		label.AddComponent<Text>();
		label.AddComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = key;
	}

	/// <summary>
	/// Themes sit under the active scene root, unlike the players. GoldSpecial is special, and
	/// RedPrize is disabled for purchase.
	/// </summary>
	private static Transform Themes(Transform root)
	{
		var container = new GameObject("Themes").transform;
		container.SetParent(root, false);
		Theme(container, "YellowSimple", false, false, new Color(1f, 0.85f, 0.2f, 1f));
		Theme(container, "BlueNight", false, false, new Color(0.1f, 0.2f, 0.6f, 1f));
		Theme(container, "GoldSpecial", true, false, new Color(0.9f, 0.7f, 0.1f, 1f));
		Theme(container, "RedPrize", false, true, new Color(0.8f, 0.1f, 0.1f, 1f));
		return container;
	}

	/// <summary>
	/// Each theme has three ring styles, at relative indices -1, 0 and 1. The style at index 1 is
	/// halfway to white: YellowSimple (1, 0.85, 0.2) becomes (1, 0.925, 0.6), because Lerp at 0.5
	/// averages each channel.
	/// </summary>
	private static void Theme(Transform container, string id, bool special, bool disabledForPurchase, Color colour)
	{
		var theme = Add<GameTheme>(container, id);
		theme.Icon = new Sprite { name = id + "Icon" };
		theme.IsSpecial = special;
		theme.DisabledForPurchase = disabledForPurchase;
		theme.StartBackColor = colour;
		theme.AdaptationRingsCount = 2;
		theme.RingStyles = new List<RingStyle> {
			new RingStyle { RelativeIndex = -1, BackgroundColor = colour, RingObjectScale = 0.8f },
			new RingStyle { RelativeIndex = 0, BackgroundColor = colour },
			new RingStyle { RelativeIndex = 1, BackgroundColor = Color.Lerp(colour, Color.white, 0.5f), RingObjectScale = 0.8f }
		};
	}

	/// <summary>
	/// Players are built under the inactive prefab root. PurpleBall and StarPrize cost 0, and
	/// StarPrize is disabled for purchase.
	/// </summary>
	private static Transform Players()
	{
		var container = new GameObject("Players").transform;
		container.SetParent(prefabsRoot, false);
		Player<CommonPlayer>(container, "PurpleBall", PlayerSpecialAbility.None, 0, false);
		Player<CommonPlayerWithShield>(container, "ShieldCube", PlayerSpecialAbility.ShieldX1, 300, false);
		Player<CommonPlayer>(container, "GoldCoin", PlayerSpecialAbility.CoinsX2, 500, false);
		Player<CommonPlayer>(container, "MagnetBall", PlayerSpecialAbility.CoinsMagnet, 400, false);
		Player<CommonPlayer>(container, "StarPrize", PlayerSpecialAbility.CoinsX3, 0, true);
		return container;
	}

	/// <summary>
	/// Price, ability and icon are set before Fill. Fill only touches empty references, so these
	/// values survive.
	/// </summary>
	private static void Player<T>(Transform container, string id, PlayerSpecialAbility ability, int price, bool disabledForPurchase) where T : AbstractPlayer
	{
		var go = new GameObject(id);
		go.transform.SetParent(container, false);
		var player = go.AddComponent<T>();
		player.Price = price;
		player.SpecialAbility = ability;
		player.DisabledForPurchase = disabledForPurchase;
		player.DescriptionKey = "player_" + id + "_Description";
		player.Icon = new Sprite { name = id + "Icon" };
		Set(player, "DeathTime", 0.5f);
		Set(player, "OffsetBySprite", true);
		Fill(player);
	}

	/// <summary>
	/// Builds four arcades at difficulties 0 to 3, each switching between the first two themes
	/// every 10 rings. It adds Hell at difficulty 4 and five fixed missions under a Missions
	/// container.
	/// </summary>
	private static void Levels(LevelManager manager, List<GameTheme> theme, List<AbstractPlayer> player)
	{
		var arcades = new GameObject("Arcades").transform;
		arcades.SetParent(manager.transform, false);
		var arcadeList = new List<LevelSettings>();
		for (int difficulty = 0; difficulty < 4; difficulty++)
		{
			var arcade = Endless(arcades, "Arcade" + difficulty, GameMode.Arcade, difficulty);
			arcade.ThemeMode = LevelThemeMode.Mix;
			arcade.MixOneThemeRings = 10;
			arcade.MixThemesList = new List<GameTheme> { theme[0], theme[1] };
			arcadeList.Add(arcade);
		}
		Set(manager, "arcades", arcadeList);
		// Through Endless, difficulty 4 gives 3 - min(4, 2) = 1 hole per radius, a start speed of
		// 120, a max speed of 180, and two-sided saws from ring 9 - 4 = 5.
		manager.Hell = Endless(manager.transform, "Hell", GameMode.Hell, 4);

		var missions = new GameObject("Missions").transform;
		missions.SetParent(manager.transform, false);
		Set(manager, "MissionsContainer", missions);

		// Five rings, with two coins certain on rings 0 to 3. Holes open after a 0.5 s delay, and
		// the hole the player used closes.
		var coins = Mission(missions, "CollectCoins", 5, LevelInfoPanel.UncollectedCoins);
		coins.SpecialGoal = LevelSpecialGoal.CollectAllCoins;
		coins.CheckCoinsOnEachRing = true;
		coins.CoinsEnabled = true;
		coins.CoinsSettingsList = new List<CoinsSettings> { new CoinsSettings { RingsInterval = Range(0, 3), CoinsCountOnRing = Count(2, 2), CoinAppearChance = 1f } };
		coins.HolesAutoChangeState = HoleAutoChangeStateMode.Manual;
		coins.HolesManualOpen = HoleManualOpenMode.TimeDelay;
		coins.HolesManualOpenDelay = 0.5f;
		coins.HolesManualOpeningTime = 0.3f;
		coins.HolesManualClose = HoleManualCloseMode.CloseUsedHole;
		coins.HolesManualClosingTime = 0.3f;
		coins.RewardPlayer = player[4];
		coins.RecommendedPlayer = player[3];

		// A 20 s limit, with one constant-speed ball (30) on rings 1 to 4.
		var timed = Mission(missions, "BeatTheClock", 6, LevelInfoPanel.LevelTimer);
		timed.LimitedTime = true;
		timed.LevelTime = 20f;
		timed.RewardTheme = theme[3];
		timed.BallNormalSettings = Enemies(Range(1, 4), 1, 30f);

		var key = Mission(missions, "RemoteKey", 5, LevelInfoPanel.RingsTillFinish);
		key.FinalHoleRule = FinalHoleRule.RemoteKey;
		key.RemoteKeyRingIndex = 1;
		key.RecommendedPlayer = player[1];

		// Ordinary holes start closed and the final hole starts open. After a 1 s delay both cycle
		// 2 s open and 1 s closed, with 0.3 s transitions.
		var cycled = Mission(missions, "CycledHoles", 5, LevelInfoPanel.RingsTillFinish);
		cycled.HolesAutoChangeState = HoleAutoChangeStateMode.Cycled;
		cycled.HolesAutoChangeStateInitialState = HoleAutoChangeStateInitialState.Closed;
		cycled.FinalHoleAutoChangeStateInitialState = HoleAutoChangeStateInitialState.Opened;
		cycled.HolesAutoChangeStateStartDelay = Count(1, 1);
		cycled.FinalHoleAutoChangeStateStartDelay = Count(1, 1);
		cycled.HolesAutoChangeStateOpenedTime = 2f;
		cycled.HolesAutoChangeStateClosedTime = 1f;
		cycled.HolesAutoChangeStateChangeTime = 0.3f;
		cycled.FinalHoleAutoChangeStateOpenedTime = 2f;
		cycled.FinalHoleAutoChangeStateClosedTime = 1f;
		cycled.FinalHoleAutoChangeStateChangeTime = 0.3f;

		var outward = Mission(missions, "Outward", 6, LevelInfoPanel.RingsTillFinish);
		outward.LevDir = LevelDirectionMode.OutsideRings;
		outward.StartRing = 4;
		// Ring 5 gives the start ring a next ring, so the player can jump there; the start ring has
		// no holes down to it.
		outward.HolesSettingsList[0].RingsInterval = Range(0, 3);
		// One static saw on rings 1 to 3.
		outward.OneSidedSawStaticSettings = Enemies(Range(1, 3), 1, 0f);
	}

	/// <summary>
	/// Difficulty scales the endless levels. At 0 there are 3 holes per radius, start speed 80
	/// rising to 140 by ring 30, balls at 40, static saws from ring 3 and two-sided saws from ring
	/// 9. At 3 there is 1 hole, speed runs from 110 to 170, balls move at 70, static saws start at
	/// ring 1 and two-sided saws at ring 6.
	/// </summary>
	private static LevelSettings Endless(Transform parent, string id, GameMode mode, int difficulty)
	{
		var level = Add<LevelSettings>(parent, id);
		level.ArcadeMode = mode;
		level.InfoPanel = LevelInfoPanel.PlayerScores;
		level.FixedRings = false;
		level.DescriptionKey = "level_" + id + "_Description";
		level.HolesSettingsList = new List<HolesSettings> {
			new HolesSettings { RingsInterval = Range(0, 10000), CountOnRadius = Count(3 - Math.Min(difficulty, 2), 3 - Math.Min(difficulty, 2)), Size = Count(30, 40), SafeZone = 5f }
		};
		level.PlayerSpeedSettings = new SpeedSettings {
			SpeedType = MoveableSpeedType.DynamicByRings, StartSpeed = Count(80 + 10 * difficulty, 80 + 10 * difficulty),
			MaxSpeed = 140 + 10 * difficulty, MaxSpeedRing = 30, SpeedFunction = EasingFunctionType.Linear
		};
		level.CoinsEnabled = true;
		level.CoinsSettingsList = new List<CoinsSettings> { new CoinsSettings { RingsInterval = Range(0, 10000), CoinsCountOnRing = Count(1, 2), CoinAppearChance = 0.7f } };
		level.BallNormalSettings = Enemies(Range(2, 10000), 1, 40f + 10 * difficulty);
		level.OneSidedSawStaticSettings = Enemies(Range(3 - Math.Min(difficulty, 2), 10000), 1, 0f);
		level.OneSidedSawPendulumSettings = Enemies(Range(6, 10000), 1, 50f);
		level.TwoSidedSawPendulumSettings = Enemies(Range(9 - difficulty, 10000), 1, 40f);
		// Only Hell sets collisions with enemies to Die; the arcades keep the LevelSettings
		// default.
		if (mode == GameMode.Hell)
			level.PlayerCollideEnemyMode = PlayerCollideEnemyMode.Die;
		return level;
	}

	/// <summary>
	/// Fixed-length mission: 2 holes of size 45 on rings 0 to rings. All four enemy settings are
	/// fresh EnemySettings objects, which callers replace where a mission needs enemies.
	/// </summary>
	private static LevelSettings Mission(Transform parent, string id, int rings, LevelInfoPanel panel)
	{
		var level = Add<LevelSettings>(parent, id);
		level.ArcadeMode = GameMode.Mission;
		level.InfoPanel = panel;
		level.DescriptionKey = "mission_" + id + "_Description";
		level.RingsCount = Count(rings, rings);
		level.HolesSettingsList = new List<HolesSettings> { new HolesSettings { RingsInterval = Range(0, rings), CountOnRadius = Count(2, 2), Size = Count(45, 45), SafeZone = 10f } };
		level.OneSidedSawStaticSettings = new EnemySettings();
		level.OneSidedSawPendulumSettings = new EnemySettings();
		level.TwoSidedSawPendulumSettings = new EnemySettings();
		level.BallNormalSettings = new EnemySettings();
		return level;
	}

	/// <summary>
	/// One interval of constant-speed enemies. The speed is cast to int for StartSpeed, so a
	/// fractional speed would start truncated while MaxSpeed keeps the fraction; every caller
	/// passes whole numbers.
	/// </summary>
	private static EnemySettings Enemies(FromToInterval rings, int count, float speed)
	{
		return new EnemySettings {
			Enabled = true,
			EnemyIntervalSettingsList = new List<EnemyIntervalSettings> {
				new EnemyIntervalSettings { RingsInterval = rings, CountOnRadius = Count(count, count), SafeZone = 10f,
					SpeedSettings = new SpeedSettings { SpeedType = MoveableSpeedType.Constant, StartSpeed = Count((int)speed, (int)speed), MaxSpeed = speed } }
			}
		};
	}

	/// <summary>
	/// Nine tasks, added in this order as children of TasksManager. ScoreFive uses a constant goal,
	/// while ScoreAdaptive switches to the adaptive mode with its own goal value.
	/// </summary>
	private static void Tasks(TasksManager manager, List<GameTheme> theme, List<AbstractPlayer> player)
	{
		var record = Task<RecordTask>(manager, "ScoreFive", "task_Record_Short", "task_Record_Long");
		Set(record, "ConstantGoalValue", 5);
		record.MissionsUnlocker = true;
		record.RewardCoins = 100;
		var coins = Task<CoinsTask>(manager, "CoinsTen", "task_CoinsSingle_Short", "task_CoinsSingle_Long");
		Set(coins, "GoalValue", 10);
		Set(coins, "InSingleGame", true);
		coins.RewardTheme = theme[1];
		var players = Task<PlayersTask>(manager, "PlayOtherPlayer", "task_Players_Short", "task_Players_Long");
		Set(players, "GoalValue", 1);
		players.RewardCoins = 100;
		var missions = Task<MissionTask>(manager, "WinMission", "task_Mission_Short", "task_Mission_Long");
		Set(missions, "GoalValue", 1);
		missions.HellUnlocker = true;
		missions.RewardPlayer = player[1];
		var all = Task<CoinsTask>(manager, "CoinsHundred", "task_CoinsTotal_Short", "task_CoinsTotal_Long");
		Set(all, "GoalValue", 100);
		all.RewardCoins = 200;
		var beat = Task<BeatRecordTimesTask>(manager, "BeatRecordTwice", "task_BeatRecord_Short", "task_BeatRecord_Long");
		Set(beat, "GoalValue", 2);
		beat.RewardCoins = 150;
		var session = Task<PlaysInSessionTask>(manager, "PlayThree", "task_PlaysInSession_Short", "task_PlaysInSession_Long");
		Set(session, "GoalValue", 3);
		session.RewardCoins = 100;
		var adaptive = Task<RecordTask>(manager, "ScoreAdaptive", "task_Record_Short", "task_Record_Long");
		Set(adaptive, "TaskMode", RecordTaskMode.Adaptive);
		Set(adaptive, "AdaptiveGoalValue", 5);
		adaptive.RewardCoins = 100;
		// Counts only in Arcade mode, through IsSpecialWorkMode and WorkMode.
		var clean = Task<ScoreWithoutDieTask>(manager, "NoSecondChance", "task_ScoreWithoutDie_Short", "task_ScoreWithoutDie_Long");
		Set(clean, "GoalValue", 10);
		clean.IsSpecialWorkMode = true;
		clean.WorkMode = GameMode.Arcade;
		clean.RewardCoins = 300;
	}

	/// <summary>
	/// AbstractTask types count as data, so Add does not fill them; only the two description keys
	/// are set here.
	/// </summary>
	private static T Task<T>(TasksManager manager, string id, string shortKey, string longKey) where T : AbstractTask
	{
		var task = Add<T>(manager.transform, id);
		Set(task, "ShortDescriptionKey", shortKey);
		Set(task, "LongDescriptionKey", longKey);
		return task;
	}

	private static FromToInterval Range(int from, int to) { return new FromToInterval { From = from, To = to }; }

	/// <summary>
	/// Min and Max are equal and Static is true, so the value is fixed, e.g. Count(2, 2) always
	/// means 2.
	/// </summary>
	private static MinMaxInterval Count(int min, int max) { return new MinMaxInterval { Min = min, Max = max, Static = true }; }

	// The generic filler: every serialized reference still empty gets its object, as the editor's
	// scene holds them.

	private static T Add<T>(Transform parent, string name) where T : Component
	{
		var component = Child(parent, name, parent.GetComponent<RectTransform>() != null || IsUi(typeof(T))).AddComponent<T>();
		if (!IsData(typeof(T)))
			Fill(component);
		return component;
	}

	private static Transform Ui(string name, Transform parent)
	{
		return Child(parent, name, true).transform;
	}

	/// <summary>
	/// UI children get a RectTransform sized to the full screen.
	/// </summary>
	private static GameObject Child(Transform parent, string name, bool ui)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		if (ui)
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		return go;
	}

	/// <summary>
	/// Screens and popups count as UI, as does any type with a serialized field of a UnityEngine.UI
	/// type or a RectTransform.
	/// </summary>
	private static bool IsUi(Type type)
	{
		if (typeof(BaseScreen).IsAssignableFrom(type) || typeof(BasePopup).IsAssignableFrom(type))
			return true;
		return AllFields(type).Any(f => f.FieldType.Namespace == "UnityEngine.UI" || f.FieldType == typeof(RectTransform));
	}

	/// <summary>
	/// Walks from the type up to, but not including, MonoBehaviour. It yields public or
	/// [SerializeField] fields, skipping readonly fields, [NonSerialized] fields and NotFilled
	/// entries. The key uses the declaring class, so "Ring.PlayerTrailHolder" is also skipped in
	/// subclasses of Ring.
	/// </summary>
	private static IEnumerable<FieldInfo> AllFields(Type type)
	{
		for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(Fields))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && !NotFilled.Contains(t.Name + "." + f.Name))
					yield return f;
	}

	/// <summary>
	/// A child built for a UI component is also UI.
	/// </summary>
	private static void Fill(Component component)
	{
		bool ui = component.GetComponent<RectTransform>() != null;
		var fields = AllFields(component.GetType()).ToList();
		// A text goes inside the block of the same name, and the parts listed in Inside inside
		// theirs, so hiding the block hides them.
		foreach (var field in fields.OrderBy(f => Container(f) != null))
		{
			var current = field.GetValue(component);
			// Unity objects use their overloaded comparison, so a destroyed object counts as
			// empty. Boxed value types are never null, so only empty references go on to Make.
			if (current is UnityEngine.Object o ? o != null : current != null)
				continue;
			string container = Container(field);
			var block = fields.FirstOrDefault(f => f.Name == container);
			// The parent is the container's object when that field exists and holds a GameObject
			// or Component; otherwise it is the component itself.
			var parent = block?.GetValue(component) is GameObject g ? g.transform : block?.GetValue(component) is Component c ? c.transform : component.transform;
			var value = Make(field.FieldType, field.Name, parent, ui);
			// Make returns null for types it cannot build, such as strings, abstract types,
			// singletons and data types, so those fields stay empty.
			if (value != null)
				field.SetValue(component, value);
		}
	}

	/// <summary>
	/// The Inside map wins first. Otherwise a name ending in Text maps to the same stem plus Block:
	/// "ScoreText" gives "ScoreBlock", and a field named just "Text" gives "Block".
	/// </summary>
	private static string Container(FieldInfo field)
	{
		if (Inside.TryGetValue(field.DeclaringType.Name + "." + field.Name, out var name))
			return name;
		return field.Name.EndsWith("Text") ? field.Name.Substring(0, field.Name.Length - 4) + "Block" : null;
	}

	/// <summary>
	/// Chooses by field type. GameObject fields named "…Prefab" share a prefab of the stripped type
	/// name, while other GameObjects become children, with an Image when the name ends in "Image".
	/// Sprites and clips become blank placeholders, and RectTransform fields become clickable
	/// Image+Button children.
	/// </summary>
	private static object Make(Type type, string name, Transform owner, bool ui)
	{
		if (type == typeof(GameObject))
		{
			if (name.EndsWith("Prefab"))
				return Prefab(name.Substring(0, name.Length - "Prefab".Length));
			var go = Child(owner, name, ui);
			if (name.EndsWith("Image"))
				go.AddComponent<Image>();
			return go;
		}
		if (type == typeof(Sprite))
			return new Sprite { name = name };
		if (type == typeof(AudioClip))
			return new AudioClip { name = name };
		if (type == typeof(Transform) || type == typeof(RectTransform))
		{
			var go = Child(owner, name, ui || type == typeof(RectTransform));
			if (type == typeof(RectTransform))
			{
				go.AddComponent<Image>();
				go.AddComponent<Button>();
			}
			return go.transform;
		}
		// A singleton here is a type whose direct base type is Singleton<>; such fields are left
		// empty.
		bool singleton = type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>);
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !IsData(type) && !singleton)
		{
			// A new component is created on its own child and, if it is a MonoBehaviour, filled
			// recursively in turn.
			var go = Child(owner, name, ui || IsUi(type));
			var component = AddComponent(go, type);
			if (component is MonoBehaviour)
				Fill(component);
			return component;
		}
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		return null;
	}

	/// <summary>
	/// These types are configured by hand in this file. The filler neither fills them nor creates
	/// them for fields, so a field of such a type stays null.
	/// </summary>
	private static bool IsData(Type type)
	{
		return type == typeof(Ring) || type == typeof(LevelSettings) || type == typeof(GameTheme) || typeof(AbstractTask).IsAssignableFrom(type);
	}

	private static GameObject Prefab(string typeName)
	{
		if (prefabs.TryGetValue(typeName, out var prefab))
			return prefab;
		// Finds the type by simple name in GameManager's assembly; First throws if no type has
		// that name.
		var type = typeof(GameManager).Assembly.GetTypes().First(t => t.Name == typeName);
		prefab = Child(prefabsRoot, typeName, IsUi(type));
		// Registered before Fill, so a field inside the prefab that asks for the same prefab gets
		// this object instead of starting another one.
		prefabs[typeName] = prefab;
		var component = AddComponent(prefab, type);
		Fill(component);
		// NotFilled excludes parentRing from the filler, so here every RingAttachedObject on a
		// direct child of a ring prefab is pointed at that ring.
		if (component is Ring ring)
			foreach (var part in Engine.Objects.Where(o => o.transform.parent != null && o.transform.parent.gameObject == prefab).SelectMany(o => o.components.OfType<RingAttachedObject>()))
				Set(part, "parentRing", ring);
		// Every enemy prefab except CircleEnemy gets an AnimatorFix wired to the enemy and its
		// Animator field.
		if (component is BaseEnemy enemy && component.GetType() != typeof(CircleEnemy))
		{
			var fix = prefab.AddComponent<AnimatorFix>();
			Set(fix, "Objct", enemy);
			Set(fix, "Animator", Get(enemy, "Animator"));
		}
		return prefab;
	}

	private static Component AddComponent(GameObject go, Type type)
	{
		// Calls the generic GameObject.AddComponent<T> with a type known only at run time.
		return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
	}

	private static FieldInfo FieldOf(object target, string name)
	{
		// Unlike AllFields, this walks every base type; the most derived declaration of the name
		// wins. It throws MissingFieldException when no level has the field.
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var field = t.GetField(name, Fields);
			if (field != null)
				return field;
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	public static void Set(object target, string name, object value) { FieldOf(target, name).SetValue(target, value); }

	public static object Get(object target, string name) { return FieldOf(target, name).GetValue(target); }
}
