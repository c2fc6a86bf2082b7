using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : Singleton<GameManager> {
	public static int VisibleRingsBefore = 0;
	public const int MaxVisibleRingsBefore = 6;
	private const int VisibleRingsAfter = 5;

	//одна часть кольца - 1/6 минимального размера стороны экрана
	private const int OnePartDivider = 6;

	private const float WallWidthCoef = 0.02f;

	[SerializeField]
	private Transform RingsContainer;
	[SerializeField]
	private SpriteRenderer CenterBack;
	[SerializeField]
	private ScreenShaker ScreenShaker;
	[SerializeField]
	private EnemiesManager EnemiesManager;
	[SerializeField]
	private ItemsManager ItemsManager;
	[SerializeField]
	private TutorialManager TutorialManager;
	[SerializeField]
	private GameObject RingPrefab;
	[SerializeField]
	private GameObject FakePlayerPrefab;

	//параметры миссии (настройка)
	private LevelSettings levelSettings;

	//список колец
	private List<Ring> rings = new List<Ring>();

	//текущее состояние
	public GameState GameState { get; private set; }

	//ссылка на игрока
	public AbstractPlayer Player { get; private set; }

	//ссылка на ложного игрока (туториал)
	public FakePlayer FakePlayer { get; private set; }

	//кольцо, на котором стоит игрок
	public Ring PlayerRing {
		get {
			return Player != null ? Player.ParentRing : null;
		}
	}

	//очки игрока (кол-во пройденных колец)
	public int PlayerScore { get; private set; }

	//количество колец до конца
	public int PlayerRingsTillFinish {
		get {
			if (PlayerRing == null) {
				return GameManager.LevelSettings.FinalRingIndex - GameManager.LevelSettings.StartRing;
			}
			return Math.Abs(GameManager.LevelSettings.FinalRingIndex - PlayerRing.IndexFromStart);
		}
	}

	//количество собранных в уровне монет
	public int PlayerCollectedCoins { get; private set; }

	//количество насобиравшихся прибль (с учетом коэффициента множителя)
	public int PlayerCollectedCoinsFinal { get; private set; }

	//количество монет, которые можно было бы собрать
	public int PlayerUncollectedCoins { get { return ItemsManager.CoinsCount - PlayerCollectedCoins; } }

	//Таймер уровня (кол-во секунд до конца)
	public float LevelTimer {
		get { return GameManager.LevelSettings.LevelTime + 1f - playTimer; }
	}

	public bool IsGodMode {
		get {
			return Player != null ? Player.IsGodMode : false;
		}
		set {
			if (Player != null) {
				if (!value) {
					Player.SetGodMode(0.1f);
				} else {
					Player.SetGodMode(-1);
				}
			}
		}
	}

	public bool IsTutorialMode { get; private set; }

	public static LevelSettings LevelSettings {
		get {
			return GameManager.Instance.levelSettings;
		}
	}

	//events
	public Action<bool> PlayerScoreChanged;
	public Action<int> PlayerCoinsChanged;
	public Action PlayerRingsTillFinishChanged;
	public Action PlayerUncollectedCoinsChanged;
	public Action LevelTimerChanged;
	public Action MissionCompleted;
	public Action SecondChanceUsed;
	public Action TutorialCompleted;

	//вспомогательные переменные
	public bool isNewRecord;
	private float playTimer;
	private bool secondChanceUsed;

	private void Awake() {
		CalculateGameParameters();
	}

	//вычисление всех необходимых игре параметров
	private void CalculateGameParameters() {

		Rect screenRect = ViewManager.GetScreen<GameScreen>().ScreenRect;

		float minSide = Mathf.Min(screenRect.width, screenRect.height);
		float partSideMin = minSide / OnePartDivider;

		//ширина стен колец
		float wallWidth = minSide * WallWidthCoef;

		//расшерение фоновой текстуры центра
		float centerBackTextureScale = 0.25f;
		CenterBack.transform.localScale = new Vector3(0.125f * partSideMin, 0.125f * partSideMin, 1);

		//параметры колец для индексов uiOrder (всего для 11 колец)
		Dictionary<int, RingParameters> uiOrderParameters = new Dictionary<int, RingParameters>();

		// Builds ring geometry for eleven screen slots, from -6 (outermost, behind the player) to
		// 4 (the degenerate final ring at the centre); Ring.SetRingParameters receives the whole
		// table keyed by slot index.
		for (int i = -MaxVisibleRingsBefore; i < VisibleRingsAfter; ++i) {
			RingParameters param = new RingParameters();
			float externalRadius = 0;
			float internalRadius = 0;
			float objectScale = 0f;
			float holeScale = 0f;
			float rotMult = 1f;

			//для отрицательных индексов - просто считаем
			if (i <= 0) {
				// Rings at slot 0 and below are one part wide, with radii stepping by a whole part
				// per slot: slot 0 spans 2.5 to 1.5 parts and slot -6 spans 8.5 to 7.5 parts.
				externalRadius = (5 + -i * 2) * partSideMin / 2f;
				internalRadius = (5 + -(i + 1) * 2) * partSideMin / 2f;
				switch (i) {
					case -6:
						objectScale = 0.25f;
						holeScale = 0.25f;
						rotMult = 12f;
						break;
					case -5:
						objectScale = 0.28f;
						holeScale = 0.30f;
						rotMult = 10.7f;
						break;
					case -4:
						objectScale = 0.332f;
						holeScale = 0.35f;
						rotMult = 9f;
						break;
					case -3:
						objectScale = 0.400f;
						holeScale = 0.45f;
						rotMult = 7.5f;
						break;
					case -2:
						objectScale = 0.5f;
						holeScale = 0.55f;
						rotMult = 6f;
						break;
					case -1:
						objectScale = 0.640f;
						holeScale = 0.750f;
						rotMult = 4.7f;
						break;
					case 0:
						objectScale = 1f;
						holeScale = 1f;
						rotMult = 3f;
						break;
				}
			}

			// Slots 1 to 3 shrink toward the centre and stop following the one-part rule: slot 1
			// spans 1.5 to 0.75 parts, slot 2 spans 0.75 to 0.25, and slot 3 reaches radius 0.
			if (i == 1) {
				externalRadius = 1.5f * partSideMin;
				internalRadius = 0.75f * partSideMin;
				objectScale = 1.32f;
				holeScale = 1f;
				rotMult = 2.2f;
			} else if (i == 2) {
				externalRadius = 0.75f * partSideMin;
				internalRadius = 0.25f * partSideMin;
				objectScale = 1f;
				holeScale = 1f;
				rotMult = 1.5f;
			} else if (i == 3) {
				externalRadius = 0.25f * partSideMin;
				internalRadius = 0f; //finish
				objectScale = 1f;
				holeScale = 1f;
				rotMult = 0.75f;
			} else if (i == 4) { //финальное кольцо - вырожденный отрезок, в котором внешний и внутренний радиусы равны 0
				externalRadius = 0f;
				internalRadius = 0f;
				objectScale = 1f;
				holeScale = 1f;
				rotMult = 0f;
			}

			param.ExternalRadius = externalRadius;
			param.InternalRadius = internalRadius;
			param.RingWidth = externalRadius - internalRadius;
			param.BaseRadius = Mathf.Lerp(internalRadius, externalRadius, 0.5f); //центр кольца как среднее арифметическое внешнего и внутреннего радиусов
			param.RingObjectScale = objectScale;
			param.HoleScale = holeScale;
			param.RingObjectRotationMult = rotMult;

			uiOrderParameters.Add(i, param);
		}

		//calculating VisibleRingsBefore
		for (int i = -1; i >= -MaxVisibleRingsBefore; --i) {

			//первое выше половины экрана
			if (uiOrderParameters[i].ExternalRadius > screenRect.height / 2) {

				//прерываем цикл
				if (i <= -MaxVisibleRingsBefore) {
					break;
				}

				//запишем его как последнее
				VisibleRingsBefore = Mathf.Abs(i) + 1;
				break;
			}
		}

		// Zero means no slot crossed the edge before -6 (a tall or small screen), so the full set
		// of six is shown.
		if (VisibleRingsBefore == 0) {
			VisibleRingsBefore = MaxVisibleRingsBefore;
		}

		//задаем параметры
		Ring.SetRingParameters(uiOrderParameters, wallWidth, centerBackTextureScale);
	}

	//подготовка игры - назначение параметров, удаление и создание новых колец, создание игрока
	public void PrepareGame(LevelSettings mission, bool tutorialMode) {

		GameState = GameState.Preparing;

		//назначение параметров
		levelSettings = mission;
		// Clears values held by Static intervals on the previous run so that random counts and
		// speeds are drawn again for this run.
		levelSettings.ResetSettings();

		//удаление и создание новых колец с новым количеством + создание начального кольца
		RingsContainer.Clear();
		rings.Clear();

		RingTexturesManager.Instance.RemoveAllTextures();

		ItemsManager.Init();

		//назначение параметров начального состояния
		Player = null;

		PlayerScore = 0;
		PlayerCollectedCoins = 0;
		PlayerCollectedCoinsFinal = 0;
		isNewRecord = false;

		playTimer = 0f;
		secondChanceUsed = false;

		// Endless levels create rings for every visible slot, from VisibleRingsBefore behind up to
		// VisibleRingsAfter ahead; fixed levels create exactly RingsCount rings.
		int from = -VisibleRingsBefore;
		int to = VisibleRingsAfter;

		if (GameManager.LevelSettings.FixedRings) {
			// The ring count is held here because Value would draw a new random number on each
			// read, and the same count must be used below and for the rest of the run.
			GameManager.LevelSettings.RingsCount.HoldValue();
			from = 0;
			to = GameManager.LevelSettings.RingsCount.Value;
		}

		IsTutorialMode = tutorialMode;

		for (int i = from; i < to; ++i) {
			AddNewRing();
		}
	}


	public void StartGame(bool animation = false, Action callback = null) {

		// Rings are placed on consecutive relative slots, so the ring at StartRing (fixed levels)
		// or at VisibleRingsBefore (endless levels) ends up on slot 0, where CreatePlayer attaches
		// the player.
		int startIndex = -VisibleRingsBefore;

		if (GameManager.LevelSettings.FixedRings) {
			startIndex = -GameManager.LevelSettings.StartRing;
		}

		foreach (var ring in rings) {
			ring.SetRelativeIndex(startIndex, animation, true);
			++startIndex;
		}

		if (animation) {
			// The one-second delay lets the ring placement animation finish before rings are
			// filled and the player appears.
			LeanTween.delayedCall(GameSettings.StartAnimationRingsAnimationTime, () => {
				StartGameInternal();
				callback?.Invoke();
			});
		} else {
			StartGameInternal();
			callback?.Invoke();
		}
	}

	private void StartGameInternal() {

		//начальное заполнение всех колец препятствиями
		foreach (var ring in rings) {

			//заполняем
			FillRing(ring);
		}

		CenterBack.gameObject.SetActive(true);
		CreatePlayer();

		GameState = GameState.Playing;
		PlayerData.TotalPlaysCount++;

		if (GameManager.LevelSettings.IsArcade) {

			++PlayerData.ArcadePlaysCount;
			Singleton<AnalyticsManager>.Instance.RegisterArcadeStarted();

		} else if (GameManager.LevelSettings.IsHell) {

			++PlayerData.HellPlaysCount;
			Singleton<AnalyticsManager>.Instance.RegisterHellStarted();

		} else if (GameManager.LevelSettings.IsMission) {

			PlayerData.IncreaseMissionTries(GameManager.LevelSettings.MissionId);
			Singleton<AnalyticsManager>.Instance.RegisterMissionStarted(GameManager.LevelSettings.MissionId);
		}

		if (IsTutorialMode) {
			TutorialManager.StartTutorial();
		}
	}

	//проигрыш в игре
	public void LoseGame(LoseCause cause, bool secondChance = true) {

		//пауза
		PauseGameState();
		ScreenShaker.Shake();

		Singleton<AudioManager>.Instance.PauseMusic();

		Player.AnimateDeath(() => {

			//если можно попробовать продолжить игру
			if (secondChance && !secondChanceUsed && cause != LoseCause.LevelGoalNotReached) {

				//у игрока возможность продолжить
				ViewManager.GetScreen<GameScreen>().ShowContinueGamePopup((result) => {

					//игрок согласился продолжить
					if (result) {

						secondChanceUsed = true;
						Player.AnimateRecall(() => {
							Singleton<AudioManager>.Instance.ResumeMusic();
							if (cause == LoseCause.TimeOut) {
								// After a timeout the timer is moved back 5 seconds so that
								// LevelTimer is positive again and the game does not lose again on
								// the next frame.
								playTimer -= GameSettings.SecondChanceAddedTime;
							}
							ResumeGameState();
						});
						SecondChanceUsed?.Invoke();
					} else {
						FinallyLoseGame(cause);
					}
				});
			} else {
				FinallyLoseGame(cause);
			}
		});		

	}

	public void FinallyLoseGame(LoseCause cause) {

		FinishGameState();
		CenterBack.gameObject.SetActive(false);

		Singleton<AudioManager>.Instance.StopMusic();
		SaveData();

		//вернемся к надписям на главном экране
		MainScreenShowMode showMode = MainScreenShowMode.Regular;
		if (GameManager.LevelSettings.IsMission) {
			showMode = MainScreenShowMode.AfterMissionLose;
		} else if (isNewRecord) {
			showMode = MainScreenShowMode.AfterArcadeRecord;
		}

		// Cancels all pending tweens, including delayed calls such as the coin check, so none of
		// them fire after the game has ended.
		LeanTween.cancelAll();
		ViewManager.GetScreen<MainScreen>().Show(showMode, GameManager.LevelSettings);

		if (GameManager.LevelSettings.IsMission) {
			// PlayerRing is read after the main screen is shown; this depends on Player still
			// being set at that point.
			Singleton<AnalyticsManager>.Instance.RegisterMissionFail(GameManager.LevelSettings.MissionId, cause, PlayerRing.IndexFromStart);
		} else if (GameManager.LevelSettings.IsArcade) {
			Singleton<AnalyticsManager>.Instance.RegisterArcadeResult(PlayerScore, PlayerCollectedCoinsFinal);
		} else if (GameManager.LevelSettings.IsHell) {
			Singleton<AnalyticsManager>.Instance.RegisterHellResult(PlayerScore, PlayerCollectedCoinsFinal);
		}

		Debug.Log("Play time:" + playTimer);
	}

	public void WinGameReachingFinal() {

		FinishGameState();
		CenterBack.gameObject.SetActive(false);

		Singleton<AudioManager>.Instance.StopMusic();

		//для анимации
		bool firstWin = !PlayerData.IsMissionCompleted(GameManager.LevelSettings.MissionId);

		//награда:
		if (firstWin) {

			//куб
			if (GameManager.LevelSettings.RewardPlayer != null && !PlayerData.IsPlayerPurchased(GameManager.LevelSettings.RewardPlayer.PlayerId)) {
				PlayerData.SetPlayerPurchased(GameManager.LevelSettings.RewardPlayer.PlayerId); //даем куб за первое прохождение
			} else if (GameManager.LevelSettings.RewardTheme != null && !PlayerData.IsThemePurchased(GameManager.LevelSettings.RewardTheme.ThemeId)) {
				PlayerData.SetThemePurchased(GameManager.LevelSettings.RewardTheme.ThemeId); //даем тему за первое прохождение
			} else {
				PlayerData.CoinsCount += PricesManager.Instance.MissionReward; //всем остальным - монетки
			}

			Singleton<AnalyticsManager>.Instance.RegisterMissionSuccess(GameManager.LevelSettings.MissionId, PlayerData.GetMissionTries(GameManager.LevelSettings.MissionId));
		}
		//конец награда

		PlayerData.SetMissionCompleted(GameManager.LevelSettings.MissionId);

		//режим показа главного экрана
		MainScreenShowMode showMode = MainScreenShowMode.Regular;

		if (GameManager.LevelSettings.IsMission) {
			PlayerData.CoinsCount += PlayerCollectedCoinsFinal;
			showMode = firstWin ? MainScreenShowMode.AfterMissionCompleted : MainScreenShowMode.AfterMissionLose;
			MissionCompleted?.Invoke();
		}

		LeanTween.cancelAll();
		ViewManager.GetScreen<MainScreen>().Show(showMode, GameManager.LevelSettings);
		Debug.Log("Play time:" + playTimer);
	}

	//сохранение данных
	private void SaveData() {

		//для миссии данные сохранять ненужно
		if (GameManager.LevelSettings.IsMission) {
			return;
		}

		if (GameManager.LevelSettings.IsArcade) {
			//запись рекорда
			if (PlayerScore > PlayerData.ArcadeRecordScore) {
				PlayerData.ArcadeRecordScore = PlayerScore;
				PlayerData.ArcadeRecordRing = PlayerRing.IndexFromStart;
			}

			//запись последнего достигнутого результата на аркаде (чтобы начинать с него)
			PlayerData.ArcadeLastRing = PlayerRing.IndexFromStart;
			PlayerData.ArcadeLastAngle = Player.AnglePosition;
		} else if (GameManager.LevelSettings.IsHell) {
			//запись рекорда
			if (PlayerScore > PlayerData.HellRecordScore) {
				PlayerData.HellRecordScore = PlayerScore;
				PlayerData.HellRecordRing = PlayerRing.IndexFromStart;
			}

			//запись последнего достигнутого результата на хелле
			PlayerData.HellLastRing = PlayerRing.IndexFromStart;
			PlayerData.HellLastAngle = Player.AnglePosition;
		}

		//запись результата последнего запуска (для показа)
		PlayerData.LastScore = PlayerScore;
	}

	//пауза игры
	public void PauseGameState() {
		GameState = GameState.Paused;
	}

	//продолжение игры
	public void ResumeGameState() {
		GameState = GameState.Playing;
	}

	//завершение игры
	public void FinishGameState() {
		GameState = GameState.Finished;
	}

	public void FinishTutorial() {
		IsTutorialMode = false;
		PlayerData.TutorialCompleted = true;

		TutorialCompleted?.Invoke();
	}

	//проверка на необходимость создания новых колец (с учетом старых)
	private void GenerateNewRingsIfRequired() {

		//для фиксированных колец все уже есть
		if (GameManager.LevelSettings.FixedRings) {
			return;
		}

		int playerIndex = rings.IndexOf(PlayerRing);

		//генерируем до тех пор, пока до конца кол-во не станет равно желаемым
		for (int ni = VisibleRingsAfter - (rings.Count - playerIndex), i = 0; i < ni; ++i) {
			FillRing(AddNewRing());
		}
	}

	//генерация нового кольца
	private Ring AddNewRing() {

		//для понимания иерархии - получение ссылки на последнее текущее
		Ring previousRing = rings.LastOrDefault();

		//создание нового кольца и его ссылки
		var ob = GameObject.Instantiate(RingPrefab);

		ob.transform.SetParent(RingsContainer);
		ob.transform.localPosition = Vector3.zero;

		var ring = ob.GetComponent<Ring>();

		//задание предыдущего кольца для нового
		ring.PreviousRing = previousRing;

		//задаем предыдущему кольцу в иерархии новое как следующее
		if (previousRing != null) {
			previousRing.NextRing = ring;
		}

		//инициализация кольца
		ring.Init(rings.Count);

		//задание индекса
		ring.SetRelativeIndex(VisibleRingsAfter - 1, false, false); //сразу позади

		//добавление
		rings.Add(ring);

		return ring;
	}

	//заполнение кольца препятствиями
	private void FillRing(Ring ring) {

		//не заполняем последние кольца (осн. краевые случаи для врагов, но не будем писать универсальные условия)
		if (ring.IsFinalRing) {
			return;
		}

		//заполнение препятствиями предметами
		ItemsManager.GenerateItemsForRing(GameManager.LevelSettings, ring);

		//заполнение кольца врагами
		EnemiesManager.GenerateEnemiesForRing(ring);
	}

	//создание игрока
	private void CreatePlayer() {

		//создание объекта игрока
		AbstractPlayer playerPrefab = ThemesPlayersManager.Instance.GetCurrentPlayer(GameManager.LevelSettings);
		AbstractPlayer player = GameObject.Instantiate(playerPrefab);
		Player = player.GetComponent<AbstractPlayer>();
		Player.InitPlayer();
		//назначение параметров игрока - с внешней стороны кольца, на начале ненулевого кольца (внешнего кольца) (с правильным смещением)
		Player.SetRingRadius(RingRadiusType.External);
		Player.SetPosition(0f);

		//добавление игрока на внешнее кольцо
		int indexRingFrom = GameManager.LevelSettings.FixedRings ? GameManager.LevelSettings.StartRing : VisibleRingsBefore;
		// StartRing and VisibleRingsBefore index into rings, so a fixed level needs StartRing
		// below RingsCount.
		rings[indexRingFrom].AttachToRing(Player, false);

		Player.StartMoveAnimation();

		//создание ложного игрока (туториал)
		if (IsTutorialMode) {
			var fakePlayerOb = GameObject.Instantiate(FakePlayerPrefab);
			FakePlayer = fakePlayerOb.GetComponent<FakePlayer>();
			FakePlayer.InitFakePlayer();
			//назначение параметров ложного игрока - с внутренней стороны кольца
			FakePlayer.SetRingRadius(RingRadiusType.Internal);
			FakePlayer.SetPosition(0f);

			//добавление ложного игрока на то же кольцо
			rings[indexRingFrom].AttachToRing(FakePlayer, false);

			FakePlayer.SetVisible(false);
		}
	}

	//убрать тутор-подсказчика
	public void DestroyFakePlayer() {

		if (FakePlayer == null) {
			return;
		}

		FakePlayer.ParentRing.DetachFromRing(FakePlayer, true);
		UnityEngine.GameObject.Destroy(FakePlayer.gameObject);
		FakePlayer = null;
	}

	//команда прыжка игроку
	public void PlayerJump(bool force = false) {
		// During the tutorial, jumps are ignored until step index 2 unless forced.
		if (force || !this.IsTutorialMode || this.TutorialManager.CurrentStepIndex >= 2) {
			Player.Jump();
		}
	}

	//обработчик смены кольца игроком
	public void HandlePlayerRingChanged(bool externalToInternal) {

		PlayerRingsTillFinishChanged?.Invoke();

		//если это условие выполнено - игра закончена
		if (PlayerRing.IsFinalRing) {

			//проверяем выполнение условия миссии (в зависимости от типа уровня)
			if (IsLevelSpecialGoalCompleted()) {
				WinGameReachingFinal();
			} else {
				LoseGame(LoseCause.LevelGoalNotReached);
			}

			//выходим из функции
			return;
		}

		//последнее активное кольцо, берем номер слоя, на котором игрок (или тот, что за ним - для внешнего перехода)
		Ring lastActiveRing = rings.Where(r => r.gameObject.activeSelf).Last();
		var newPlayerRing = externalToInternal ? lastActiveRing : lastActiveRing.PreviousRing;

		//если открытие дырки задержанное - откроем, пока он на кольце (иначе - он уже открыл по скорости)
		if (GameManager.LevelSettings.HolesAutoChangeState == HoleAutoChangeStateMode.Manual && GameManager.LevelSettings.HolesManualOpen == HoleManualOpenMode.TimeDelay) {
			PlayerRing.OpenHoles();
		}

		//закрываем дырки динамически при переходе, если внутри закрываем
		if (GameManager.LevelSettings.HolesAutoChangeState == HoleAutoChangeStateMode.Manual && GameManager.LevelSettings.HolesManualClose != HoleManualCloseMode.None) {
			PlayerRing.CloseHoles(externalToInternal);
		}

		if (Player.SpecialAbility == PlayerSpecialAbility.CoinsMagnet) {
			PlayerRing.StartMagnetizing<Coin>();
		} else if (Player.SpecialAbility == PlayerSpecialAbility.KeysMagnet) {
			PlayerRing.StartMagnetizing<HoleKey>();
		}

		//проверка кольца на плохие монетки (и проигрыш) (если задержка - через 0.1 секунду)
		if (GameManager.LevelSettings.CheckCoinsOnEachRing) {

			// The check waits for the hole closing time plus 0.1 seconds so that coins still
			// reachable during closing are not counted as missed.
			LeanTween.delayedCall(GameManager.LevelSettings.HolesManualClosingTime + 0.1f, () => {
				if (PlayerRing.CheckForUncollectedCoins(externalToInternal)) {
					LoseGame(LoseCause.LevelGoalNotReached);
				}
			});
		}

		//чтобы не было мерцаний (т.к. разрыв может возникнуть и вообще не с чем сравнить), но создаем кольца, только после проверки коллекционирования монет - так не упустим ни одну
		GenerateNewRingsIfRequired();

		//лучше плавное перемещение всех колец - так анимация смотрится лучше всего
		rings.ForEach(r => {
			// Moves every ring so that the player's ring sits at slot 0 and the others keep their
			// offsets from it.
			r.SetRelativeIndex(r.IndexFromStart - PlayerRing.IndexFromStart, true, false);
		});

		//выключение текстур (на старом игроке + на старом кольце + на кольце до предыдущего - все остальное уже выполняется)
		RingTexturesManager.Instance.DisableOldTextures();

		// The background colour comes from the ring the player is heading to, chosen by the jump
		// direction.
		CenterBack.color = newPlayerRing.CurentRingStyle.BackgroundColor;

		if (IsTutorialMode) {
			TutorialManager.OnPlayerRingChanged();
		}
	}

	//достигнуты ли все условия успешного завершения конкретного режима
	private bool IsLevelSpecialGoalCompleted() {

		//ходьба по монеткам - собраны все
		if (GameManager.LevelSettings.IsCollectAllCoins) {
			return PlayerUncollectedCoins == 0;
		}

		return true;
	}

	//добавить очко игроку
	public void IncreasePlayerScore() {

		//получение очка
		PlayerScore++;

		bool needPlayScoreSound = true;

		//не миссия (аркада или хелл) и был рекорд (и он был установлен как минимум в предыдущую игру)
		if (!GameManager.LevelSettings.IsMission
				&& ((GameManager.LevelSettings.IsArcade && PlayerScore > PlayerData.ArcadeRecordScore && PlayerData.ArcadeRecordScore > 0)
					|| (GameManager.LevelSettings.IsHell && PlayerScore > PlayerData.HellRecordScore && PlayerData.HellRecordScore > 0))) {

			// Record music and sound play once per run; later scores still report isNewRecord as
			// true.
			if (!isNewRecord) {

				//мигаем, показываем победу :)
				isNewRecord = true;
				Singleton<AudioManager>.Instance.FadeOutMusic(() => {
					Singleton<AudioManager>.Instance.PlaySound(SoundType.RecordGame);

					LeanTween.delayedCall(0.8f, Singleton<AudioManager>.Instance.FadeInMusic);
				});

				needPlayScoreSound = false;
			}
		}

		if (needPlayScoreSound) {
			Singleton<AudioManager>.Instance.PlaySound(Player.GetHoleSound());
		}

		PlayerScoreChanged?.Invoke(isNewRecord);
	}

	//словить монетку
	public void IncreasePlayerCoins() {

		int multiplier = 1;

		if (Player.SpecialAbility == PlayerSpecialAbility.CoinsX3) {
			multiplier = 3;
		} else if (Player.SpecialAbility == PlayerSpecialAbility.CoinsX2) {
			multiplier = 2;
		}

		//монеток собрали
		PlayerCollectedCoins++;
		// PlayerCollectedCoins counts pickups, which the collect-all goal uses, while the
		// multiplier only affects the reward total.
		PlayerCollectedCoinsFinal += multiplier; //от способности увеличивают только итоговую сумму

		//добавление на счет свои деньги
		if (!GameManager.LevelSettings.IsMission) {
			// Outside missions, coins are credited as they are picked up. Missions add
			// PlayerCollectedCoinsFinal only when the mission is won.
			PlayerData.CoinsCount += multiplier;
		}

		PlayerCoinsChanged?.Invoke(multiplier);
		PlayerUncollectedCoinsChanged?.Invoke();
	}

	//открыть финальное кольцо
	public void OpenFinalHole() {

		foreach (var ring in rings) {

			foreach (var internalHole in ring.GetInternalHoles()) {
				if (internalHole.HoleForFinal) {
					internalHole.OpenHole(0f, null);
					// Opens only the first hole marked HoleForFinal, going through the rings in
					// list order.
					return; //только одно
				}
			}
		}
	}

	//апдейт - вспомогательноая функция контроля состояния игры
	private void Update() {

		//если игра идет
		if (GameState == GameState.Playing) {

			//увеличиваем таймер с момента запуска
			playTimer += Time.deltaTime;
			LevelTimerChanged?.Invoke();

			//время на уровне вышло (если ограниченное)
			if (GameManager.LevelSettings.LimitedTime && LevelTimer <= 0) {
				// LoseGame pauses the game at once, so this timeout fires only once until play
				// resumes.
				LoseGame(LoseCause.TimeOut);
			}
		}

		//обновление колец
		foreach (var ring in rings) {
			ring.UpdateObject();
		}
	}

	//стартовый фоновый цвет
	public Color GetStartBackColor() {
		return rings[0].GameTheme.StartBackColor;
	}
}
