/*
 * Platform notification contract: register, schedule by integer id and delay, cancel one or listed
 * ids, read the started id.
 */
using System.Collections.Generic;

namespace BraviNor
{
	public interface IPUNotificationsModuleImpl
	{
		void RegisterForNotifications();

		void ScheduleNotification(int notificationId, long delay, string title, string message);

		void CancelNotification(int notificationId);

		void CancelAllNotifications(List<int> possibleNotificationIds);

		int GetStartedNotificationId();
	}
}
