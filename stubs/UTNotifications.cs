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
        public readonly string title;
        public readonly string text;

        public ReceivedNotification(int id, string title = "", string text = "")
        {
            this.id = id;
            this.title = title;
            this.text = text;
        }
    }

    public class Settings
    {
        static Settings instance;

        public static Settings Instance => instance ?? (instance = new Settings());

        public bool PushNotificationsEnabledFirebase;
        public bool PushNotificationsEnabledAmazon;
    }

    public class Manager : MonoBehaviour
    {
        static Manager instance;

        /// <summary>The manager, created on a new GameObject when missing or destroyed.</summary>
        public static Manager Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType<Manager>();
                    if (!instance)
                    {
                        instance = new GameObject("UTNotifications Manager").AddComponent<Manager>();
                    }
                }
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
                {
                    OnInitialized();
                }
            }
        }

        /// <summary>For the host: the user tapped the notification with this id.</summary>
        public void RaiseNotificationClicked(int id)
        {
            Console.WriteLine("[notifications] clicked " + id);
            if (OnNotificationClicked != null)
            {
                OnNotificationClicked(new ReceivedNotification(id));
            }
        }
    }

    public static class SampleUtils
    {
        /// <summary>The transform's path from its root, e.g. "Canvas/Notifications/Field".</summary>
        public static string UniqueName(Transform transform)
        {
            List<string> names = new List<string>();
            for (Transform current = transform; current != null; current = current.parent)
            {
                names.Insert(0, current.gameObject.name);
            }
            return string.Join("/", names);
        }
    }
}
