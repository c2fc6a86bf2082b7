/*
 * Static persistence layer over Unity PlayerPrefs covering identity, notification flags, arcade
 * and hell results, coins, mission, theme and player ownership, tasks, A/B test state and daily
 * rewards. Each property reads its key with a default on every get and writes straight through on
 * every set, so nothing is cached and the default is what a never-stored key returns. Per-item
 * state uses a fixed key prefix concatenated with the item id. CoinsCount is the only value that
 * raises an event when set. ActivatePrize combines the ownership checks with coin crediting.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class PlayerData
{
    /// <summary>
    /// Raised by the CoinsCount setter after the new value has been written, so listeners that read
    /// CoinsCount see the updated count.
    /// </summary>
    public static Action OnCoinsCountChanged;

    #region Users id

    /// <summary>
    /// User storage id (Authenticated in video service)
    /// </summary>
    public static string UserId
    {
        set { PlayerPrefs.SetString(PlayerPrefsUtils.UserIdKey, value); }
        get
        {
            // With no stored user id, the device id is returned instead, so callers get a
            // generated identity even before anything assigns UserId.
            if (!PlayerPrefs.HasKey(PlayerPrefsUtils.UserIdKey))
            {
				return DeviceId;
            }

            return PlayerPrefs.GetString(PlayerPrefsUtils.UserIdKey);
        }
    }

    /// <summary>
    /// Device id (Used in online for authenticate nonauthorized users)
    /// </summary>
    public static string DeviceId
    {
        get
        {
            // Created on first read as a lowercase GUID string and stored immediately, so every
            // later read returns the same value for as long as the key stays in PlayerPrefs.
            if (!PlayerPrefs.HasKey(PlayerPrefsUtils.DeviceIdKey))
            {
                PlayerPrefs.SetString(PlayerPrefsUtils.DeviceIdKey, System.Guid.NewGuid().ToString().ToLower());
            }

            return PlayerPrefs.GetString(PlayerPrefsUtils.DeviceIdKey);
        }
    }

    /// <summary>
    /// Was user enabled notifications in game
    /// </summary>
    public static bool NotificationsEnabled
    {
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.NotificationsEnabled, value ? 1 : 0); }
        // Defaults to enabled when never set, whereas RegisteredForNotifications below defaults to
        // false. NotificationManager schedules nothing unless both are true.
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.NotificationsEnabled, 1) == 1; }
    }

    public static bool RegisteredForNotifications
    {
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.RegisteredForNotifications, value ? 1 : 0); }
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.RegisteredForNotifications, 0) == 1; }
    }

    #endregion

    #region Game results

    /// <summary>
    /// Arcade mode score record
    /// </summary>
    public static int ArcadeRecordScore
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.ArcadeRecordScore, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ArcadeRecordScore, value); }
    }

    /// <summary>
    /// Arcade mode hole record
    /// </summary>
    public static int ArcadeRecordRing
    {
        // A fresh install reads -100 here and in the other ring getters below, since that is the
        // fallback when the key was never written.
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.ArcadeRecordRing, -100); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ArcadeRecordRing, value); }
    }

    /// <summary>
    /// Arcade last game hole
    /// </summary>
    public static int ArcadeLastRing
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.ArcadeLastRing, -100); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ArcadeLastRing, value); }
    }

    public static float ArcadeLastAngle
    {
        // Unset angles read as 0.
        get { return PlayerPrefs.GetFloat(PlayerPrefsUtils.ArcadeLastAngle, 0); }
        set { PlayerPrefs.SetFloat(PlayerPrefsUtils.ArcadeLastAngle, value); }
    }

    /// <summary>
    /// Hell mode score record
    /// </summary>
    public static int HellRecordScore
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.HellRecordScore, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.HellRecordScore, value); }
    }

    /// <summary>
    /// Hell mode hole record
    /// </summary>
    public static int HellRecordRing
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.HellRecordRing, -100); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.HellRecordRing, value); }
    }

    /// <summary>
    /// Hell last game hole
    /// </summary>
    public static int HellLastRing
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.HellLastRing, -100); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.HellLastRing, value); }
    }

    public static float HellLastAngle
    {
        get { return PlayerPrefs.GetFloat(PlayerPrefsUtils.HellLastAngle, 0); }
        set { PlayerPrefs.SetFloat(PlayerPrefsUtils.HellLastAngle, value); }
    }

    /// <summary>
    /// Last game score
    /// </summary>
    public static int LastScore
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.LastScore, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.LastScore, value); }
    }

    public static int CoinsCount
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.CoinsCount, 0); }
        set
        {
            PlayerPrefs.SetInt(PlayerPrefsUtils.CoinsCount, value);
            // Fires on every assignment, even when the value is unchanged. `CoinsCount += n` does
            // one read and one write, so it raises the event once.
            if (OnCoinsCountChanged != null) OnCoinsCountChanged();
        }
    }

    /// <summary>
    /// Last day of getting coins. 
    /// </summary>
    public static int DailyCoinsDay
    {
        // Reads 0 when never set.
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.DailyCoinsDay, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.DailyCoinsDay, value); }
    }

    #endregion

    #region Missions

    public static bool IsMissionCompleted(string missionId)
    {
        // The key is the MissionState prefix followed by the mission id. Any stored value other
        // than 1 counts as not completed.
        return PlayerPrefs.GetInt(PlayerPrefsUtils.MissionState + missionId, 0) == 1;
    }

    public static void SetMissionCompleted(string missionId)
    {
        // Completing a mission also resets its try counter to 0.
        PlayerPrefs.SetInt(PlayerPrefsUtils.MissionState + missionId, 1);
        PlayerPrefs.SetInt(PlayerPrefsUtils.MissionTries + missionId, 0);
    }

    public static int GetMissionTries(string missionId)
    {
        return PlayerPrefs.GetInt(PlayerPrefsUtils.MissionTries + missionId, 0);
    }

    public static void IncreaseMissionTries(string missionId)
    {
        // Read-modify-write: a mission with no stored tries reads 0 and is saved as 1.
        PlayerPrefs.SetInt(PlayerPrefsUtils.MissionTries + missionId, GetMissionTries(missionId) + 1);
    }

    public static string DefaultThemeId
    {
        // Falls back to ThemesPlayersManager.StartDefaultThemeId until a theme is set. The
        // fallback is not written back to PlayerPrefs.
        get { return PlayerPrefs.GetString(PlayerPrefsUtils.DefaultTheme, ThemesPlayersManager.StartDefaultThemeId); }
        set { PlayerPrefs.SetString(PlayerPrefsUtils.DefaultTheme, value); }
    }

    public static bool IsThemePurchased(string themeId)
    {
        return PlayerPrefs.GetInt(PlayerPrefsUtils.ThemeState + themeId, 0) == 1;
    }

    public static void SetThemePurchased(string themeId)
    {
        PlayerPrefs.SetInt(PlayerPrefsUtils.ThemeState + themeId, 1);
    }

    public static string DefaultPlayerId
    {
        get { return PlayerPrefs.GetString(PlayerPrefsUtils.DefaultPlayer, ThemesPlayersManager.StartDefaultPlayerId); }
        set { PlayerPrefs.SetString(PlayerPrefsUtils.DefaultPlayer, value); }
    }

    public static bool IsPlayerPurchased(string playerId)
    {
        return PlayerPrefs.GetInt(PlayerPrefsUtils.PlayerState + playerId, 0) == 1;
    }

    public static void SetPlayerPurchased(string playerId)
    {
        PlayerPrefs.SetInt(PlayerPrefsUtils.PlayerState + playerId, 1);
    }

    public static bool TutorialCompleted
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.TutorialCompleted, 0) == 1; }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.TutorialCompleted, value ? 1 : 0); }
    }

    public static bool MissionsUnlocked
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.MissionsUnlocked, 0) == 1; }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.MissionsUnlocked, value ? 1 : 0); }
    }

    public static bool MissionsHighlightShowed
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.MissionsHighlightShowed, 0) == 1; }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.MissionsHighlightShowed, value ? 1 : 0); }
    }

    public static bool HellUnlocked
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.HellUnlocked, 0) == 1; }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.HellUnlocked, value ? 1 : 0); }
    }

    public static int ActiveTaskNum
    {
        // Reads -1 when never stored.
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.ActiveTaskNum, -1); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ActiveTaskNum, value); }
    }

    public static TaskState GetTaskState(string taskId)
    {
        // Stored as the enum's integer value, so an unset task reads as 0 cast to TaskState.
        return (TaskState) PlayerPrefs.GetInt(PlayerPrefsUtils.TaskState + taskId, 0);
    }
    
    public static void SetTaskState(string taskId, TaskState newState)
    {
        PlayerPrefs.SetInt(PlayerPrefsUtils.TaskState + taskId, (int) newState);
    }

    public static int GetTaskData(string taskId)
    {
        // Reads -1 when never stored, unlike GetTaskState, whose unset value is 0.
        return PlayerPrefs.GetInt(PlayerPrefsUtils.TaskData + taskId, -1);
    }

    public static void SetTaskData(string taskId, int newData)
    {
        PlayerPrefs.SetInt(PlayerPrefsUtils.TaskData + taskId, newData);
    }

  public static int DaysFromFirstLaunch
    {
        get
        {
            // Both dates are truncated to midnight before subtracting, so only calendar days
            // count. A first launch at 23:00 and a server time of 01:00 the next day give 1. The
            // start date comes from stored prefs and the current date from ConsoleUtils' server
            // time, not the device clock.
            DateTime firstLaunchDate = PlayerPrefsUtils.GetDateTime(Bravinor.ConsoleUtils.FirstLaunchDatePrefsKey);
            DateTime currentDate = Singleton<Bravinor.ConsoleUtils>.Instance.ServerTime;

            return (int)(new DateTime(currentDate.Year, currentDate.Month, currentDate.Day) - new DateTime(firstLaunchDate.Year, firstLaunchDate.Month, firstLaunchDate.Day)).TotalDays;
        }
    }

    public static int ArcadePlaysCount
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.ArcadePlaysCount, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ArcadePlaysCount, value); }
    }

    public static int HellPlaysCount
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.HellPlaysCount, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.HellPlaysCount, value); }
    }

    #endregion

    #region AB arcade test

    public static int TotalPlaysCount
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.TotalPlaysCount, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.TotalPlaysCount, value); }
    }

    public static ABArcadeTestState ABArcadeTestState
    {
        // The integer is cast straight to the enum, so an unset key reads as the member with value
        // 0.
        get { return (ABArcadeTestState) PlayerPrefs.GetInt(PlayerPrefsUtils.ABArcadeTestState, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ABArcadeTestState, (int) value); }
    }

    public static int ABArcadeTestWaveIndex
    {
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.ABArcadeTestWaveIndex, 0); }
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.ABArcadeTestWaveIndex, value); }
    }

    #endregion

    #region Daily rewards

    public static int DailyRewardDay
    {
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.DailyRewardDay, value); }
        // Reads -1 when never set.
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.DailyRewardDay, -1); }
    }

    public static bool DailyRewardsActivated
    {
        set { PlayerPrefs.SetInt(PlayerPrefsUtils.DailyRewardsActivated, value ? 1 : 0); }
        get { return PlayerPrefs.GetInt(PlayerPrefsUtils.DailyRewardsActivated, 0) == 1; }
    }

    #endregion

    public static void ActivatePrize(CommonPrize prize)
    {
        // Grants exactly one thing, in priority order: an unowned player prize, otherwise an
        // unowned theme prize, otherwise coins. Example: if the prize carries both a player and a
        // theme and the player is already owned, the theme is granted. If both are owned, only
        // CoinsCount grows, which fires OnCoinsCountChanged.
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
