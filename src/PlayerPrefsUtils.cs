/*
 * Holds the PlayerPrefs key names used across the game and stores DateTime values as seven
 * separate integer keys. Each key is formed by appending a suffix such as _year or _msecond to a
 * base key. SetDateTime writes the parts, GetDateTime rebuilds a DateTime from them, HasDateTime
 * tests whether one is stored, and DeleteDateTime removes every part. Writing and deleting cover
 * the same seven suffixes, so a given base key should be handled only through these helpers.
 */
using System;
using UnityEngine;

public class PlayerPrefsUtils {
  public const string UserIdKey                  = "user_id";
  public const string DeviceIdKey                = "device_id";
  public const string SoundPrefs                 = "Sound";
  public const string MusicPrefs                 = "Music";
  public const string NotificationsEnabled       = "NotificationsEnabled";
  public const string RegisteredForNotifications = "RegisteredForNotifications";
  public const string ArcadeRecordScore          = "ArcadeRecordScore";
  public const string ArcadeRecordRing           = "ArcadeRecordRing";
  public const string ArcadeLastRing             = "ArcadeLastRing";
  public const string ArcadeLastAngle            = "ArcadeLastAngle";
  public const string HellRecordScore            = "HellRecordScore";
  public const string HellRecordRing             = "HellRecordRing";
  public const string HellLastRing               = "HellLastRing";
  public const string HellLastAngle              = "HellLastAngle";
  public const string LastScore                  = "LastScore";
  public const string CoinsCount                 = "CoinsCount";
  public const string DailyCoinsDay              = "DailyCoinsDay";
  public const string MissionState               = "MissionState_";
  public const string MissionTries               = "MissionTries_";
  public const string ThemeState                 = "ThemeState_";
  public const string PlayerState                = "PlayerState_";
  public const string DefaultTheme               = "DefaultTheme";
  public const string DefaultPlayer              = "DefaultPlayer";
  public const string TutorialCompleted          = "TutorialCompleted";
  public const string MissionsUnlocked           = "MissionsUnlocked";
  public const string MissionsHighlightShowed    = "MissionsHighlightShowed";
  public const string HellUnlocked               = "HellUnlocked";
  public const string ActiveTaskNum              = "ActiveTaskNum";
  public const string TaskState                  = "TaskState_";
  public const string TaskData                   = "TaskData_";
  public const string MissionToLaunch            = "MissionToLaunch";
  public const string ArcadePlaysCount           = "ArcadePlaysCount";
  public const string HellPlaysCount             = "HellPlaysCount";
  public const string TotalPlaysCount            = "TotalPlaysCount";
  public const string ABArcadeTestState          = "ABArcadeTestState";
  public const string ABArcadeTestWaveIndex      = "ABArcadeTestWaveIndex";
  public const string DailyRewardsActivated      = "DailyRewardsActivated";
  public const string DailyRewardDay             = "DailyRewardDay";

  /// <summary>
  /// A missing value yields DateTime.MinValue rather than throwing, so callers can compare against
  /// MinValue to detect absence.
  /// </summary>
  public static DateTime GetDateTime(string key) {
    if (!HasDateTime(key)) return DateTime.MinValue;

    // The rebuilt value has Unspecified kind and only millisecond precision, because neither the
    // kind nor ticks below a millisecond are stored.
    return new DateTime(PlayerPrefs.GetInt(key + "_year"),
                        PlayerPrefs.GetInt(key + "_month"),
                        PlayerPrefs.GetInt(key + "_day"),
                        PlayerPrefs.GetInt(key + "_hour"),
                        PlayerPrefs.GetInt(key + "_minute"),
                        PlayerPrefs.GetInt(key + "_second"),
                        PlayerPrefs.GetInt(key + "_msecond"));
  }

  /// <summary>
  /// Writes seven int keys; this method does not call PlayerPrefs.Save, so the values reach disk
  /// only when PlayerPrefs is saved.
  /// </summary>
  public static void SetDateTime(string key, DateTime datetime) {
    PlayerPrefs.SetInt(key + "_year", datetime.Year);
    PlayerPrefs.SetInt(key + "_month", datetime.Month);
    PlayerPrefs.SetInt(key + "_day", datetime.Day);
    PlayerPrefs.SetInt(key + "_hour", datetime.Hour);
    PlayerPrefs.SetInt(key + "_minute", datetime.Minute);
    PlayerPrefs.SetInt(key + "_second", datetime.Second);
    PlayerPrefs.SetInt(key + "_msecond", datetime.Millisecond);
  }

  public static bool HasDateTime(string key) {
    // Presence is judged from the minute key alone; the other six parts are expected to have been
    // written alongside it by SetDateTime.
    return PlayerPrefs.HasKey(key + "_minute");
  }

  public static void DeleteDateTime(string key) {
    // Removing all seven parts, including _minute, makes HasDateTime return false afterwards.
    PlayerPrefs.DeleteKey(key + "_year");
    PlayerPrefs.DeleteKey(key + "_month");
    PlayerPrefs.DeleteKey(key + "_day");
    PlayerPrefs.DeleteKey(key + "_hour");
    PlayerPrefs.DeleteKey(key + "_minute");
    PlayerPrefs.DeleteKey(key + "_second");
    PlayerPrefs.DeleteKey(key + "_msecond");
  }
}
