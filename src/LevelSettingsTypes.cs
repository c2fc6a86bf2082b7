/*
 * Serializable level-generation settings: ring-index intervals, random integer ranges and per-ring
 * coin, enemy and hole parameters. MinMaxInterval draws an integer in [Min, Max] through Value
 * and, when Static is set or after HoldValue, keeps that draw until ResetValue. Each ResetSettings
 * passes ResetValue down to its nested intervals. EnemySettings picks the interval entry that
 * covers a given ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public struct FromToInterval : IInspectorListItem {
	public int From;
	public int To;

	[SerializeField]
	private bool showBlock;

	/// <summary>
	/// Both ends are inclusive. From 3, To 3 covers ring 3 alone, and From greater than To covers
	/// no ring.
	/// </summary>
	public bool InRange(int index) {
		return index >= From && index <= To;
	}

	public void DrawInspectorGUI(string title) {
	}

	public void DrawInspectorListItem(bool optionalParameter) {
	}
}

//Мин/Макс интервал (для рандома)
[Serializable]
public struct MinMaxInterval {
	public int Min;
	public int Max;
	public bool Static;

	/// <summary>
	/// Value sets this when Static is on, and HoldValue sets it too; while it is set, Value returns
	/// it without drawing. MinMaxInterval is a struct, so a held value lives only in the copy it
	/// was set on. Read Value through a field, not a copy, or the hold is lost.
	/// </summary>
	[NonSerialized]
	private int? holdedValue;

	//невидимый в инспекторе атрибут
	[SerializeField]
	private bool showBlock;

	//случайное (в интервале [Min, Max]) значение
	public int Value {
		get {

			if (holdedValue.HasValue) {
				return holdedValue.Value;
			}

			// This check comes before the Static branch, so equal bounds never hold a value. Zero
			// therefore always answers 0 and holds nothing.
			if (Min == Max) {
				return Min;
			}

			// Range leaves out its upper bound, hence Max + 1. For example, Min 2, Max 5 calls
			// Range(2, 6) and gets 2 to 5.
			int value = UnityEngine.Random.Range(Min, Max + 1); //целое число в интервале [Min, Max]

			if (Static) {
				holdedValue = value;
			}

			return value;
		}
	}

	/// <summary>
	/// Pins the current Value whether or not Static is set. An already held value stays; otherwise
	/// a fresh draw is kept until ResetValue.
	/// </summary>
	public void HoldValue() {
		holdedValue = Value;
	}

	public void ResetValue() {
		holdedValue = null;
	}

	public static MinMaxInterval Zero = new MinMaxInterval() {
		Min = 0,
		Max = 0,
		Static = true
	};
}

//конец MinMaxInterval

//Параметры скорости
[Serializable]
public struct SpeedSettings {
	public MoveableSpeedType SpeedType;
	public MinMaxInterval StartSpeed;
	//Растущая
	public float MaxSpeed;
	public int MaxSpeedRing; //достигает скорости на этом кольце
	public float MaxSpeedTime;
	public EasingFunctionType SpeedFunction;

	public void ResetSettings() {
		StartSpeed.ResetValue();
	}

	public static SpeedSettings ZeroSpeed = new SpeedSettings() {
		SpeedType = MoveableSpeedType.Constant,
		StartSpeed = MinMaxInterval.Zero,
		MaxSpeed = 0f
	};
}
//конец SpeedSettings

[Serializable]
public class CoinsSettings : IInspectorListItem {
	public FromToInterval RingsInterval;
	public MinMaxInterval CoinsCountOnRing;
	public float CoinAppearChance;

	public void ResetSettings() {
		CoinsCountOnRing.ResetValue();
	}

	public void DrawInspectorListItem(bool optionalParameter) {
	}
}

[Serializable]
public class EnemyIntervalSettings : IInspectorListItem {
	public FromToInterval RingsInterval;
	public MinMaxInterval CountOnRadius;
	public float SafeZone;
	public SpeedSettings SpeedSettings;

	public void ResetSettings() {
		CountOnRadius.ResetValue();
		SpeedSettings.ResetSettings();
	}

	public void DrawInspectorListItem(bool optionalParameter) {
	}
}

[Serializable]
public class EnemySettings {
	public bool Enabled;
	[SerializeField]
	private int StartRing;
	[SerializeField]
	private MinMaxInterval CountOnRing;
	[SerializeField]
	private float SafeZone;
	[SerializeField]
	private SpeedSettings SpeedSettings;

	public List<EnemyIntervalSettings> EnemyIntervalSettingsList;

	public bool EnableDisableIntervals;
	public List<FromToInterval> DisableIntervals;

	//невидимый атрибут
	[SerializeField]
	private bool showParams;


	/// <summary>
	/// Clears held draws in its own intervals and in every interval entry. A null list is skipped.
	/// </summary>
	public void ResetSettings() {
		CountOnRing.ResetValue();
		SpeedSettings.ResetSettings();

		//интервалы
		EnemyIntervalSettingsList?.ForEach(s => s.ResetSettings());
	}

	public EnemyIntervalSettings GetEnemyIntervalSettingsForRing(int ringIndex) {

		if (EnemyIntervalSettingsList == null) {
			return null;
		}

		// Where intervals overlap, later entries win. With [0, 10] then [5, 8], ring 6 gets the
		// second entry and ring 9 the first. Returns null when no entry covers the ring.
		return EnemyIntervalSettingsList.LastOrDefault(cs => cs.RingsInterval.InRange(ringIndex));
	}
}

[Serializable]
public class HolesSettings : IInspectorListItem {
	public FromToInterval RingsInterval;
	public MinMaxInterval CountOnRadius;
	public MinMaxInterval Size;
	public float SafeZone;
	public HolePositioningType PositioningType;

	public void ResetSettings() {
		CountOnRadius.ResetValue();
		Size.ResetValue();
	}

	public void DrawInspectorListItem(bool optionalParameter) {
	}
}

[Serializable]
public class CoinsRingScheme {
	public int RingIndex;
	public MinMaxInterval CoinsCountOnRing;
	public float CoinAppearChance;
}

[Serializable]
public class EnemiesRadiusScheme {
	public EnemyType EnemyType;
	public int CountOnRadius;

	public EnemiesRadiusScheme MakeCopy() {
		return new EnemiesRadiusScheme() {
			EnemyType = EnemyType,
			CountOnRadius = CountOnRadius
		};
	}
}

[Serializable]
public class EnemiesRingScheme {
	public int RingIndex;

	public EnemiesRadiusScheme ExternalRadius;
	public EnemiesRadiusScheme InternalRadius;
}
