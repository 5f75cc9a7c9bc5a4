// Stand-in for the Pushwoosh push SDK: registering answers a token, and local notifications are kept in
// a list (LocalNotifications) and printed instead of being handed to the phone. Only the members that Pushwoosher
// and the PushNotifications* subclasses use.
using System;
using System.Collections.Generic;

public class Pushwoosh
{
    public class LocalNotification
    {
        public int Id;
        public string Message;
        public int Seconds;
    }

    public static string ApplicationCode;
    public static string GcmProjectNumber;

    private static Pushwoosh mInstance;
    // Ids start from the clock, so an id that Notification saved in an earlier run names no
    // notification of this run.
    private int mLastId = Environment.TickCount;

    public static Pushwoosh Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new Pushwoosh();
            return mInstance;
        }
    }

    public event Action<string> OnRegisteredForPushNotifications;
    public event Action<string> OnFailedToRegisteredForPushNotifications;
    public event Action<string> OnPushNotificationsReceived;

    /// <summary>
    /// The notifications scheduled and not yet cleared, in the order they were scheduled.
    /// </summary>
    public List<LocalNotification> LocalNotifications = new List<LocalNotification>();

    public void RegisterForPushNotifications()
    {
        if (OnRegisteredForPushNotifications != null)
            OnRegisteredForPushNotifications("stand-in-push-token");
    }

    /// <summary>
    /// Returns the id that ClearLocalNotification takes.
    /// </summary>
    public int ScheduleLocalNotification(string message, int seconds)
    {
        mLastId++;
        LocalNotifications.Add(new LocalNotification { Id = mLastId, Message = message, Seconds = seconds });
        UnityEngine.Debug.Log("[Pushwoosh] notification " + mLastId + " in " + seconds + " s: " + message);
        return mLastId;
    }

    public void ClearLocalNotification(int id)
    {
        LocalNotifications.RemoveAll(n => n.Id == id);
        UnityEngine.Debug.Log("[Pushwoosh] notification " + id + " cancelled");
    }
}
