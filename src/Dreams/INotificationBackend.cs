using System;

namespace Dreams
{
	/// <summary>
	/// The platform side of Notification: it schedules a local notification and returns the handle
	/// that CancelNotification takes.
	/// </summary>
	public interface INotificationBackend
	{
		int ScheduleNotification(string msg, DateTime due);
		void CancelNotification(int handle);
	}
}
