// Stand-in for UTNotifications (Universal Tools): a plain stand-in with only the members the game
// calls. The device's notification service reports itself initialized after the first frame; the
// host raises a click on a notification with Manager.Instance.RaiseNotificationClicked(id).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public readonly int id;

        public ReceivedNotification(int id) { this.id = id; }
    }

    /// <summary>No push provider is set up here.</summary>
    public class Settings
    {
        public static readonly Settings Instance = new Settings();

        public bool PushNotificationsEnabledFirebase;
        public bool PushNotificationsEnabledAmazon;
    }

    public class Manager : MonoBehaviour
    {
        static Manager instance;

        /// <summary>The manager, made on a new object when there is none.</summary>
        public static Manager Instance
        {
            get
            {
                if (!instance)
                    instance = new GameObject("UTNotifications Manager").AddComponent<Manager>();
                return instance;
            }
        }

        public bool Initialized { get; private set; }

        public event Action OnInitialized;
        public event Action<ReceivedNotification> OnNotificationClicked;

        void Update()
        {
            if (!Initialized)
            {
                Initialized = true;
                if (OnInitialized != null)
                    OnInitialized();
            }
        }

        /// <summary>For the host: the user tapped the notification with this id.</summary>
        public void RaiseNotificationClicked(int id)
        {
            Console.WriteLine("[notifications] clicked " + id);
            if (OnNotificationClicked != null)
                OnNotificationClicked(new ReceivedNotification(id));
        }
    }

    public static class SampleUtils
    {
        /// <summary>The transform's path from its root, e.g. "Canvas/Notifications/Field".</summary>
        public static string UniqueName(Transform transform)
        {
            var names = new List<string>();
            for (Transform t = transform; t != null; t = t.parent)
                names.Insert(0, t.gameObject.name);
            return string.Join("/", names);
        }
    }
}
