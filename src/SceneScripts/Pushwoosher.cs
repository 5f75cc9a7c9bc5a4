/*
 * On Android only, reads settings from the Dreams/Pushwoosh text resource and applies them to
 * Pushwoosh. It then hooks the registration and receive callbacks, requests push registration and
 * registers itself as the Notification backend. Incoming payloads go to
 * Notification.ProcessReceivedPush, while registration results are only logged. Local
 * notifications are scheduled through Pushwoosh with a delay in seconds, and the returned handle
 * is what CancelNotification later clears.
 */
using UnityEngine;

namespace SceneScripts {
    public class Pushwoosher : MonoBehaviour, DreamSceneScript, Dreams.INotificationBackend {
        class PushwooshData {
            public string ApplicationCode = string.Empty;
            public string GcmProjectNumber = string.Empty;
        };

        void Start() {
            if (Application.platform != RuntimePlatform.Android) return;
            string notificationMetaData = Resources.Load<TextAsset>("Dreams/Pushwoosh").text;
            PushwooshData data = JSON.Parse<PushwooshData>(notificationMetaData);

            Pushwoosh.ApplicationCode = data.ApplicationCode;
            Pushwoosh.GcmProjectNumber = data.GcmProjectNumber;

            Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
            Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
            Pushwoosh.Instance.OnPushNotificationsReceived += OnPushNotificationsReceived;
            Pushwoosh.Instance.RegisterForPushNotifications();
            Notification.RegisterNotificationBackend(this);
        }

        void OnRegisteredForPushNotifications(string token) {
            Log.d("[Pushwoosh] Received token: " + token);
        }

        void OnFailedToRegisteredForPushNotifications(string error) {
            Log.e("[Pushwoosh] Register for push failed with error: " + error);
        }

        void OnPushNotificationsReceived(string payload) {
            Notification.ProcessReceivedPush(payload);
        }

        public string GetName() {
            return "Pushwoosh";
        }

        int Dreams.INotificationBackend.ScheduleNotification(string msg, System.DateTime due) {
            // The delay is truncated toward zero, so a due time 90.7 seconds ahead gives 90, and a
            // due time in the past gives a negative number.
            var seconds = (int)(due - System.DateTime.Now).TotalSeconds;
            return Pushwoosh.Instance.ScheduleLocalNotification(msg, seconds);
        }

        void Dreams.INotificationBackend.CancelNotification(int handle) {
            Pushwoosh.Instance.ClearLocalNotification(handle);
        }
    }
}
