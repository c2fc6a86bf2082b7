using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Player state kept in PlayerPrefs. Each property reads a stored key with a default and writes
/// through on set.
/// </summary>
public static class PlayerData
{
    public static Action OnCoinsCountChanged;

    #region Users id

    /// <summary>
    /// User storage id (Authenticated in video service)
    /// </summary>
    public static string UserId
    {
        set { PlayerPrefs.SetString("user_id", value); }
        get
        {
            // Until a user id is stored, this falls back to the device id.
            if (!PlayerPrefs.HasKey("user_id"))
            {
				return DeviceId;
            }

            return PlayerPrefs.GetString("user_id");
        }
    }

    /// <summary>
    /// Device id (Used in online for authenticate nonauthorized users)
    /// </summary>
    public static string DeviceId
    {
        get
        {
            // The GUID is created lazily and lowercased, then kept from then on, so later reads
            // return the same id.
            if (!PlayerPrefs.HasKey("device_id"))
            {
                PlayerPrefs.SetString("device_id", System.Guid.NewGuid().ToString().ToLower());
            }

            return PlayerPrefs.GetString("device_id");
        }
    }

    /// <summary>
    /// Was user enabled notifications in game
    /// </summary>
    public static bool NotificationsEnabled
    {
        set { PlayerPrefs.SetInt("NotificationsEnabled", value ? 1 : 0); }
        // Defaults to enabled. RegisteredForNotifications defaults to false, and both must be true
        // for anything to be scheduled.
        get { return PlayerPrefs.GetInt("NotificationsEnabled", 1) == 1; }
    }

    public static bool RegisteredForNotifications
    {
        set { PlayerPrefs.SetInt("RegisteredForNotifications", value ? 1 : 0); }
        get { return PlayerPrefs.GetInt("RegisteredForNotifications", 0) == 1; }
    }

    #endregion

    #region Game results

    /// <summary>
    /// Arcade mode score record
    /// </summary>
    public static int ArcadeRecordScore
    {
        get { return PlayerPrefs.GetInt("ArcadeRecordScore", 0); }
        set { PlayerPrefs.SetInt("ArcadeRecordScore", value); }
    }

    /// <summary>
    /// Arcade mode hole record
    /// </summary>
    public static int ArcadeRecordRing
    {
        // -100 means no run has been recorded yet. The other ring values below use the same
        // default.
        get { return PlayerPrefs.GetInt("ArcadeRecordRing", -100); }
        set { PlayerPrefs.SetInt("ArcadeRecordRing", value); }
    }

    /// <summary>
    /// Arcade last game hole
    /// </summary>
    public static int ArcadeLastRing
    {
        get { return PlayerPrefs.GetInt("ArcadeLastRing", -100); }
        set { PlayerPrefs.SetInt("ArcadeLastRing", value); }
    }

    public static float ArcadeLastAngle
    {
        get { return PlayerPrefs.GetFloat("ArcadeLastAngle", 0); }
        set { PlayerPrefs.SetFloat("ArcadeLastAngle", value); }
    }

    /// <summary>
    /// Hell mode score record
    /// </summary>
    public static int HellRecordScore
    {
        get { return PlayerPrefs.GetInt("HellRecordScore", 0); }
        set { PlayerPrefs.SetInt("HellRecordScore", value); }
    }

    /// <summary>
    /// Hell mode hole record
    /// </summary>
    public static int HellRecordRing
    {
        get { return PlayerPrefs.GetInt("HellRecordRing", -100); }
        set { PlayerPrefs.SetInt("HellRecordRing", value); }
    }

    /// <summary>
    /// Hell last game hole
    /// </summary>
    public static int HellLastRing
    {
        get { return PlayerPrefs.GetInt("HellLastRing", -100); }
        set { PlayerPrefs.SetInt("HellLastRing", value); }
    }

    public static float HellLastAngle
    {
        get { return PlayerPrefs.GetFloat("HellLastAngle", 0); }
        set { PlayerPrefs.SetFloat("HellLastAngle", value); }
    }

    /// <summary>
    /// Last game score
    /// </summary>
    public static int LastScore
    {
        get { return PlayerPrefs.GetInt("LastScore", 0); }
        set { PlayerPrefs.SetInt("LastScore", value); }
    }

    public static int CoinsCount
    {
        get { return PlayerPrefs.GetInt("CoinsCount", 0); }
        set
        {
            PlayerPrefs.SetInt("CoinsCount", value);
            // Every write raises OnCoinsCountChanged, even if the value did not change.
            if (OnCoinsCountChanged != null) OnCoinsCountChanged();
        }
    }

    /// <summary>
    /// Last day of getting coins. 
    /// </summary>
    public static int DailyCoinsDay
    {
        get { return PlayerPrefs.GetInt("DailyCoinsDay", 0); }
        set { PlayerPrefs.SetInt("DailyCoinsDay", value); }
    }

    #endregion

    #region Missions

    public static bool IsMissionCompleted(string missionId)
    {
        return PlayerPrefs.GetInt("MissionState_" + missionId, 0) == 1;
    }

    /// <summary>
    /// Marking a mission complete also resets its try counter to 0.
    /// </summary>
    public static void SetMissionCompleted(string missionId)
    {
        PlayerPrefs.SetInt("MissionState_" + missionId, 1);
        PlayerPrefs.SetInt("MissionTries_" + missionId, 0);
    }

    public static int GetMissionTries(string missionId)
    {
        return PlayerPrefs.GetInt("MissionTries_" + missionId, 0);
    }

    public static void IncreaseMissionTries(string missionId)
    {
        PlayerPrefs.SetInt("MissionTries_" + missionId, GetMissionTries(missionId) + 1);
    }

    public static string DefaultThemeId
    {
        get { return PlayerPrefs.GetString("DefaultTheme", "YellowSimple"); }
        set { PlayerPrefs.SetString("DefaultTheme", value); }
    }

    public static bool IsThemePurchased(string themeId)
    {
        return PlayerPrefs.GetInt("ThemeState_" + themeId, 0) == 1;
    }

    public static void SetThemePurchased(string themeId)
    {
        PlayerPrefs.SetInt("ThemeState_" + themeId, 1);
    }

    public static string DefaultPlayerId
    {
        get { return PlayerPrefs.GetString("DefaultPlayer", "PurpleBall"); }
        set { PlayerPrefs.SetString("DefaultPlayer", value); }
    }

    public static bool IsPlayerPurchased(string playerId)
    {
        return PlayerPrefs.GetInt("PlayerState_" + playerId, 0) == 1;
    }

    public static void SetPlayerPurchased(string playerId)
    {
        PlayerPrefs.SetInt("PlayerState_" + playerId, 1);
    }

    public static bool TutorialCompleted
    {
        get { return PlayerPrefs.GetInt("TutorialCompleted", 0) == 1; }
        set { PlayerPrefs.SetInt("TutorialCompleted", value ? 1 : 0); }
    }

    public static bool MissionsUnlocked
    {
        get { return PlayerPrefs.GetInt("MissionsUnlocked", 0) == 1; }
        set { PlayerPrefs.SetInt("MissionsUnlocked", value ? 1 : 0); }
    }

    public static bool MissionsHighlightShowed
    {
        get { return PlayerPrefs.GetInt("MissionsHighlightShowed", 0) == 1; }
        set { PlayerPrefs.SetInt("MissionsHighlightShowed", value ? 1 : 0); }
    }

    public static bool HellUnlocked
    {
        get { return PlayerPrefs.GetInt("HellUnlocked", 0) == 1; }
        set { PlayerPrefs.SetInt("HellUnlocked", value ? 1 : 0); }
    }

    public static int ActiveTaskNum
    {
        get { return PlayerPrefs.GetInt("ActiveTaskNum", -1); }
        set { PlayerPrefs.SetInt("ActiveTaskNum", value); }
    }

    public static TaskState GetTaskState(string taskId)
    {
        // Keys that were never stored read as 0, which casts to the TaskState with value 0.
        return (TaskState) PlayerPrefs.GetInt("TaskState_" + taskId, 0);
    }
    
    public static void SetTaskState(string taskId, TaskState newState)
    {
        PlayerPrefs.SetInt("TaskState_" + taskId, (int) newState);
    }

    public static int GetTaskData(string taskId)
    {
        // -1 means no data has been stored for the task.
        return PlayerPrefs.GetInt("TaskData_" + taskId, -1);
    }

    public static void SetTaskData(string taskId, int newData)
    {
        PlayerPrefs.SetInt("TaskData_" + taskId, newData);
    }

  public static int DaysFromFirstLaunch
    {
        get
        {
            DateTime firstLaunchDate = PlayerPrefsUtils.GetDateTime("first_launch_date");
            DateTime currentDate = Singleton<Bravinor.ConsoleUtils>.Instance.ServerTime;

            // Both dates are reduced to midnight, so this counts calendar days. For example, 23:00
            // to 01:00 the next day counts as 1.
            return (int)(new DateTime(currentDate.Year, currentDate.Month, currentDate.Day) - new DateTime(firstLaunchDate.Year, firstLaunchDate.Month, firstLaunchDate.Day)).TotalDays;
        }
    }

    public static int ArcadePlaysCount
    {
        get { return PlayerPrefs.GetInt("ArcadePlaysCount", 0); }
        set { PlayerPrefs.SetInt("ArcadePlaysCount", value); }
    }

    public static int HellPlaysCount
    {
        get { return PlayerPrefs.GetInt("HellPlaysCount", 0); }
        set { PlayerPrefs.SetInt("HellPlaysCount", value); }
    }

    #endregion

    #region AB arcade test

    public static int TotalPlaysCount
    {
        get { return PlayerPrefs.GetInt("TotalPlaysCount", 0); }
        set { PlayerPrefs.SetInt("TotalPlaysCount", value); }
    }

    public static ABArcadeTestState ABArcadeTestState
    {
        get { return (ABArcadeTestState) PlayerPrefs.GetInt("ABArcadeTestState", 0); }
        set { PlayerPrefs.SetInt("ABArcadeTestState", (int) value); }
    }

    public static int ABArcadeTestWaveIndex
    {
        get { return PlayerPrefs.GetInt("ABArcadeTestWaveIndex", 0); }
        set { PlayerPrefs.SetInt("ABArcadeTestWaveIndex", value); }
    }

    #endregion

    #region Daily rewards

    public static int DailyRewardDay
    {
        set { PlayerPrefs.SetInt("DailyRewardDay", value); }
        get { return PlayerPrefs.GetInt("DailyRewardDay", -1); }
    }

    public static bool DailyRewardsActivated
    {
        set { PlayerPrefs.SetInt("DailyRewardsActivated", value ? 1 : 0); }
        get { return PlayerPrefs.GetInt("DailyRewardsActivated", 0) == 1; }
    }

    #endregion

    /// <summary>
    /// Only one prize kind is granted, in this order: the player skin if not yet owned, otherwise
    /// the theme if not yet owned, otherwise the coins. A prize whose skin or theme is already
    /// owned turns into its coin amount.
    /// </summary>
    public static void ActivatePrize(CommonPrize prize)
    {
        if (prize.PlayerPrize != null && !PlayerData.IsPlayerPurchased(prize.PlayerPrize.PlayerId))
        {
            PlayerData.SetPlayerPurchased(prize.PlayerPrize.PlayerId);
        }
        else if (prize.ThemePrize != null && !PlayerData.IsThemePurchased(prize.ThemePrize.ThemeId))
        {
            PlayerData.SetThemePurchased(prize.ThemePrize.ThemeId);
        }
        else
        {
            PlayerData.CoinsCount += prize.CoinsCount;
        }
    }

}
