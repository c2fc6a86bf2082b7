/*
 * Manages two local reminders around the app lifecycle: a daily-reward notice one day out and a
 * common notice three days out. On start and on every resume it cancels both pending ids. On pause
 * it schedules only the common notice, and on quit it schedules both, in each case only if the
 * player has notifications enabled and is registered. Each delay is passed through CheckLocalTime
 * so delivery avoids the 21:00–9:00 window, and all text comes from LanguageManager.
 */
using System;
using SmartLocalization;
using System.Collections.Generic;
using static BraviNor.PlatformUtils;

public class NotificationManager : Singleton<NotificationManager> 
{
    public enum NotificationID {
        Default = 0,
        Common = 1000,
        DailyReward = 2000
    }

    void Start()
    {
        OnAppStartAndBecomeActive();
    }

    protected void OnApplicationQuit()
    {
        if (PlayerData.NotificationsEnabled && PlayerData.RegisteredForNotifications)
        {
            ScheduleDailyReward();
            ScheduleCommon();
        }
    }

    protected void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (PlayerData.NotificationsEnabled && PlayerData.RegisteredForNotifications)
            {
                ScheduleCommon();
            }
        }
        else
        {
            OnAppStartAndBecomeActive();
        }
    }

    void OnAppStartAndBecomeActive()
    {
        // The same enum hash codes serve as ids here and in the Schedule methods, so cancelling
        // targets exactly the two notices that scheduling creates.
        Notifications.CancelAllNotifications(new List<int>(){
            NotificationID.Common.GetHashCode(),
            NotificationID.DailyReward.GetHashCode()
        });
    }

    void ScheduleDailyReward()
    {
        // If daily rewards are not activated, quitting queues only the common notice.
        if(!PlayerData.DailyRewardsActivated)
            return;

        int time = (60 * 60 * 24);
        time = CheckLocalTime(time);
        ScheduleNotification(NotificationID.DailyReward.GetHashCode(), time, LanguageManager.Instance.GetTextValue("notification_DailyReward_Text"));
    }

    void ScheduleCommon()
    {
        int time = (60 * 60 * 24 * 3);
        time = CheckLocalTime(time);
        ScheduleNotification(NotificationID.Common.GetHashCode(), time, LanguageManager.Instance.GetTextValue("notification_Common_Text"));
    }

    void ScheduleNotification(int type, long timeInSec, string message)
    {
        if (!PlayerData.NotificationsEnabled || !PlayerData.RegisteredForNotifications) 
            return;

        string header = LanguageManager.Instance.GetTextValue("notification_Title");

        Notifications.ScheduleNotification(type, timeInSec, header, message);
    }

    /// <summary>
    /// Check if local time fits into given borders - offset if not.
    /// </summary>
    int CheckLocalTime(int timeSeconds)
    {
        var time = DateTime.Now.AddSeconds(timeSeconds);

        if (IsLocalTimeTooLate(time))
        {
            return OffsetLocalTime(time);
        }

        return timeSeconds;
    }

    // Check if local time is too late or too early for notifications 
    bool IsLocalTimeTooLate(DateTime localTime)
    {
        return (localTime.Hour >= 21 || localTime.Hour < 9);
    }

    // Count time from now to latest available time
    int OffsetLocalTime(DateTime localTime)
    {
        var now = DateTime.Now;

        // Example: at 22:30 with a one-day delay the target is 22:30 tomorrow. Its hour is 21 or
        // later, so a day is added and the result is the seconds until 9:00 the day after, about
        // 34.5 hours. A target at 03:00 keeps its day and resolves to 9:00 that same morning.
        if (localTime.Hour >= 21)
        {
            localTime = localTime.AddDays(1);
        }

        var lastHour = new DateTime(localTime.Year, localTime.Month, localTime.Day, 9, 0, 0);
        return (int)(lastHour - DateTime.Now).TotalSeconds;
    }
}
