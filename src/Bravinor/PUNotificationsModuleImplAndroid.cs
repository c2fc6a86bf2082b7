using System.Collections.Generic;
using UnityEngine;

namespace BraviNor {
  /// <summary>
  /// PU module for Android notifications.
  /// </summary>
  public class PUNotificationsModuleImplAndroid: IPUNotificationsModuleImpl {
    private static string notificationModuleClass = "com.bravinor.pu.NotificationsModule";
    private static string activityClassName = "com.unity3d.player.UnityPlayerActivity";
    private static string activityHolderClassName = "com.unity3d.player.UnityPlayer";
    private const string NotificationIdKey = "notificationId";

    /// <summary>
    /// Registers this device to receive the notifications.
    /// </summary>
    public void RegisterForNotifications() {
    }

    /// <summary>
    /// Schedules the notification.
    /// </summary>
    /// <param name="notificationId">The notification ID.</param>
    /// <param name="delay">Delay before showing the notification, in seconds.</param>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    public void ScheduleNotification(int notificationId, long delay, string title, string message) {
      // delay is converted from seconds to milliseconds before the call.
      GetModuleAndroidClass().CallStatic("ScheduleNotification", notificationId, delay * 1000, title, message, message, 0, 0, 0, "app_icon", "notify_icon_small", 11741066, activityClassName);
    }

    /// <summary>
    /// Cancels the notification by ID which was set on the notification scheduling.
    /// </summary>
    /// <param name="notificationId">The notification ID.</param>
    public void CancelNotification(int notificationId) {
      GetModuleAndroidClass().CallStatic("CancelNotification", notificationId);
    }

    /// <summary>
    /// Cancels all notificatoins.
    /// </summary>
    public void CancelAllNotifications(List<int> possibleNotificationIds) {
      // Each id is cancelled separately, so only the listed ids are cancelled; an empty list does
      // nothing.
      foreach(var possibleNotificationId in possibleNotificationIds) {
        GetModuleAndroidClass().CallStatic("CancelNotification", possibleNotificationId);
      }
    }
   
    /// <summary>
    /// Gets the ID of the notification the application is started by, if it is started by the notification.
    /// </summary>
    /// <returns></returns>
    public int GetStartedNotificationId() {
      var unityPlayerClass = new AndroidJavaClass(activityHolderClassName);
      var activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

      var intent = activity.Call<AndroidJavaObject>("getIntent");
      // 0 is the default when the extra is missing, so 0 means the app was not started by a
      // notification.
      int notificationId = intent.Call<int>("getIntExtra", NotificationIdKey, 0);
      // The extra is removed so a later call on the same intent returns 0 instead of reporting the
      // same notification again.
      if (notificationId > 0) {
        intent.Call("removeExtra", NotificationIdKey);
      }

      return notificationId;
    }

    /// <summary>
    /// A new Java class handle is created on every call.
    /// </summary>
    private AndroidJavaClass GetModuleAndroidClass() {
        return new AndroidJavaClass(notificationModuleClass);
    }
  }
}
