/*
 * Schedules local notifications through a registered backend and remembers each one's backend id
 * under a caller key, persisted as JSON in PlayerPrefs. The map is loaded lazily once, and saved
 * data that cannot be read starts an empty map. Scheduling a key first cancels its earlier
 * notification, so a key has at most one pending entry. Without a backend, both Schedule and
 * Cancel do nothing.
 */
using System;
using System.Collections.Generic;
using Dreams;
using UnityEngine;

public class Notification : Singleton<Notification>, IUndestructible
{
	public delegate void PushReceiveCallback(string message);

	public static event PushReceiveCallback OnPushReceived;

	static Dreams.INotificationBackend mBackend;
	static Dictionary<string, int> mPendingNotifications;

	public static void ProcessReceivedPush(string message)
	{
		if (OnPushReceived != null)
			OnPushReceived(message);
	}

	public static void RegisterNotificationBackend(Dreams.INotificationBackend backend)
	{
		mBackend = backend;
	}

	private static void CheckPendingNotifications()
	{
		if (mPendingNotifications != null)
			return;

		try
		{
			mPendingNotifications = JSON.Parse<Dictionary<string, int>>(PlayerPrefs.GetString("Dreams.Notifications", "{}"));
		}
		catch
		{
			mPendingNotifications = new Dictionary<string, int>();
		}
	}

	private static void SavePendingNotifications()
	{
		PlayerPrefs.SetString("Dreams.Notifications", JSON.ToJson(mPendingNotifications));
	}

	public static void Schedule(string key, string msg, int dueSeconds)
	{
		// The delay is added to local time, so 3600 schedules a notification one hour from now.
		Schedule(key, msg, DateTime.Now + TimeSpan.FromSeconds(dueSeconds));
	}

	public static void Schedule(string key, string msg, DateTime due)
	{
		if (mBackend == null) // Backend not registered yet
			return;

		CheckPendingNotifications();

		Cancel(key);

		// Keeps the backend's id so Cancel can pass it back later.
		mPendingNotifications[key] = mBackend.ScheduleNotification(msg, due);

		SavePendingNotifications();
	}

	public static void Cancel(string key)
	{
		if (mBackend == null) // Backend not registered yet
			return;

		CheckPendingNotifications();

		if (mPendingNotifications.ContainsKey(key))
		{
			mBackend.CancelNotification(mPendingNotifications[key]);
			mPendingNotifications.Remove(key);
			SavePendingNotifications();
		}
	}
}
