/*
 * Holds one level's configuration as a Unity component: mode, time limit, themes, player choice,
 * ring count and direction, hole timing, coins, enemies and goals. GameManager.PrepareGame calls
 * ResetSettings before building rings, and ring setup then reads RingsCount.Value, StartRing and
 * FinalRingIndex. Per-ring lookups return the last list entry whose ring interval contains the
 * index. Mission identity and numbering come from the GameObject's name and its place in
 * LevelManager's Missions list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelSettings : MonoBehaviour
{
    public GameMode ArcadeMode;
    public LevelInfoPanel InfoPanel;

    public bool LimitedTime;
    public float LevelTime;

    public LevelThemeMode ThemeMode;
    public GameTheme SpecialTheme;
    public int MixOneThemeRings;
    public List<GameTheme> MixThemesList;

    public LevelPlayerMode PlayerMode;
    public AbstractPlayer SpecialPlayer;
    public GameTheme RewardTheme;
    public AbstractPlayer RewardPlayer;
    public AbstractPlayer RecommendedPlayer;

    public string DescriptionKey;

    public MinMaxInterval RingsCount;
    public int StartRing;
    /// <summary>
    /// Defaults to true. When false, LevelDirection ignores LevDir and always goes inside, and
    /// IsCollectAllCoins and IsRemoteKey both become false; GameManager then builds rings around
    /// the player instead of building RingsCount.Value rings up front.
    /// </summary>
    public bool FixedRings = true;
    public LevelDirectionMode LevDir;

    public List<HolesSettings> HolesSettingsList;

    public HoleAutoChangeStateMode HolesAutoChangeState;
    public HoleAutoChangeStateInitialState HolesAutoChangeStateInitialState;
    public MinMaxInterval HolesAutoChangeStateStartDelay;
    public float HolesAutoChangeStateOpenedTime;
    public float HolesAutoChangeStateClosedTime;
    public float HolesAutoChangeStateChangeTime;

    public HoleManualOpenMode HolesManualOpen;
    public float HolesManualOpenDelay;
    public float HolesManualOpeningTime;

    public HoleManualCloseMode HolesManualClose;
    public float HolesManualClosingTime;

    public HoleAutoChangeStateInitialState FinalHoleAutoChangeStateInitialState;
    public MinMaxInterval FinalHoleAutoChangeStateStartDelay;
    public float FinalHoleAutoChangeStateOpenedTime;
    public float FinalHoleAutoChangeStateClosedTime;
    public float FinalHoleAutoChangeStateChangeTime;

    public float FinalHoleManualOpenDelay;
    public float FinalHoleManualOpeningTime;

    /// <summary>
    /// The default player speed is constant, with Min and Max both 80 and Static set.
    /// </summary>
    public SpeedSettings PlayerSpeedSettings = new SpeedSettings()
    {
        SpeedType = MoveableSpeedType.Constant,
        StartSpeed = new MinMaxInterval() {Static = true, Min = 80, Max = 80}
    };

    public PlayerCollideEnemyMode PlayerCollideEnemyMode;

    public bool CoinsEnabled;
    public List<CoinsSettings> CoinsSettingsList;

    public EnemySettings OneSidedSawStaticSettings;
    public EnemySettings OneSidedSawPendulumSettings;
    public EnemySettings TwoSidedSawPendulumSettings;
    public EnemySettings BallNormalSettings;

    public bool EnemySchemesEnabled;
    public List<EnemiesRingScheme> EnemySchemes;

    public LevelSpecialGoal SpecialGoal;
    public bool CheckCoinsOnEachRing;
    public FinalHoleRule FinalHoleRule;
    public int RemoteKeyRingIndex;

    public bool DisableIncidentsDetecting;

    public bool showCommon;
    public bool showRings;
    public bool showHoles;
    public bool showCommonHoles;
    public bool showFinalHole;
    public bool showPlayer;
    public bool showCoins;
    public bool showEnemies;
    public bool showSchemes;
    public bool showSpecial;



    /// <summary>
    /// Because the id is the object's name, renaming the object changes the key that mission tries
    /// and completion are stored under in PlayerData.
    /// </summary>
    public string MissionId => gameObject.name;
    public bool IsMission => ArcadeMode == GameMode.Mission;
    public bool IsArcade => ArcadeMode == GameMode.Arcade;
    public bool IsHell => ArcadeMode == GameMode.Hell;

    /// <summary>
    /// Example: with FixedRings false and LevDir set to outward, this still returns InsideRings.
    /// </summary>
    public LevelDirectionMode LevelDirection { get { return FixedRings ? LevDir : LevelDirectionMode.InsideRings; } }

    /// <summary>
    /// With 5 rings going inside, the final index is 4; going outside, it is 0.
    /// </summary>
    public int FinalRingIndex { get { return LevelDirection == LevelDirectionMode.InsideRings ? RingsCount.Value - 1 : 0; } }

    public bool IsCollectAllCoins { get { return FixedRings && SpecialGoal == LevelSpecialGoal.CollectAllCoins; } }

    public bool IsRemoteKey { get { return FixedRings && FinalHoleRule == FinalHoleRule.RemoteKey; } }
    


    public static List<EnemyType> AllEnemyTypes = new List<EnemyType>
    {
        EnemyType.OneSidedSawStatic,
        EnemyType.OneSidedSawPendulum,
        EnemyType.TwoSidedSawPendulum,
        EnemyType.BallNormal
    };



    [NonSerialized]
    public GUIStyle boldFoldout;
    [NonSerialized]
    public GUIStyle boldLabel;



    /// <summary>
    /// Re-rolls every random interval and nested setting, so it must run before anything reads
    /// RingsCount.Value or the hole delays. The two lists may be null, but PlayerSpeedSettings and
    /// all four enemy settings are used without a check and must be assigned.
    /// </summary>
    public void ResetSettings()
    {
        RingsCount.ResetValue();
        HolesAutoChangeStateStartDelay.ResetValue();
        FinalHoleAutoChangeStateStartDelay.ResetValue();
        if (HolesSettingsList != null)
        {
            HolesSettingsList.ForEach(s => s.ResetSettings());
        }
        PlayerSpeedSettings.ResetSettings();
        if (CoinsSettingsList != null)
        {
            CoinsSettingsList.ForEach(s => s.ResetSettings());
        }
        OneSidedSawStaticSettings.ResetSettings();
        OneSidedSawPendulumSettings.ResetSettings();
        TwoSidedSawPendulumSettings.ResetSettings();
        BallNormalSettings.ResetSettings();
    }

    public HolesSettings GetHolesSettingsForRing(int ringIndex)
    {
        if (HolesSettingsList == null)
        {
            return null;
        }
        // When intervals overlap, the later list entry wins. If no interval covers the index, the
        // result is null, and callers must treat that as "no settings".
        return HolesSettingsList.LastOrDefault(hs => hs.RingsInterval.InRange(ringIndex));
    }

    public CoinsSettings GetCoinSettingsForRing(int ringIndex)
    {
        if (CoinsSettingsList == null)
        {
            return null;
        }
        // A null result makes ItemsManager place no coins on that ring.
        return CoinsSettingsList.LastOrDefault(cs => cs.RingsInterval.InRange(ringIndex));
    }

    public EnemySettings GetSettingsForEnemyType(EnemyType et)
    {
        switch (et)
        {
            case EnemyType.BallNormal:
                return BallNormalSettings;
            case EnemyType.OneSidedSawStatic:
                return OneSidedSawStaticSettings;
            case EnemyType.OneSidedSawPendulum:
                return OneSidedSawPendulumSettings;
            case EnemyType.TwoSidedSawPendulum:
                return TwoSidedSawPendulumSettings;
            // Any other type gets a new default EnemySettings object on each call, not one of the
            // four fields.
            default:
                return new EnemySettings();
        }
    }

    public int GetNumber()
    {
        // Gives a 1-based position, so the first mission is 1. IndexOf returns -1 for a level that
        // is not in Missions, which makes the result 0.
        return Singleton<LevelManager>.Instance.Missions.IndexOf(this) + 1;
    }

    public string GetDescription()
    {
        return SmartLocalization.LanguageManager.Instance.GetTextValue(DescriptionKey);
    }
}
