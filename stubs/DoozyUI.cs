// Stand-in for DoozyUI (Doozy Entertainment): a plain stand-in with only the members the game calls.
// Screens are UIElement objects shown and hidden by activating them; notifications are built from
// plain UI objects (Text, Button).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string elementName;
        public string elementCategory;

        /// <summary>Shown during the first frame, then hidden (after that frame's Updates).</summary>
        public bool startHidden;

        internal bool startChecked;

        void LateUpdate()
        {
            if (!startChecked)
            {
                startChecked = true;
                if (startHidden)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public class UINotification : MonoBehaviour
    {
        public Text title;
        public Text message;

        /// <summary>Seconds (unscaled) until it closes by itself; 0 or less keeps it open.</summary>
        public float lifetime = -1f;

        internal UnityAction hideCallback;
        bool closed;

        void Update()
        {
            if (lifetime > 0f)
            {
                lifetime -= Time.unscaledDeltaTime;
                if (lifetime <= 0f)
                {
                    Close();
                }
            }
        }

        public void Close()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            UnityEngine.Object.Destroy(gameObject);
            if (hideCallback != null)
            {
                hideCallback();
            }
        }
    }

    public static class UIManager
    {
        /// <summary>
        /// Deactivates the category's other active elements first, then activates the named one.
        /// </summary>
        public static void ShowUiElementAndHideAllTheOthers(string elementName, string elementCategory,
            bool instantAction = false, bool hideOthersInstantly = false)
        {
            UIElement[] elements = UnityEngine.Object.FindObjectsOfType<UIElement>(true);
            List<UIElement> shown = new List<UIElement>();
            foreach (UIElement element in elements)
            {
                if (element.elementCategory != elementCategory)
                {
                    continue;
                }
                element.startChecked = true; // shown or hidden by the manager from now on
                if (element.elementName == elementName)
                {
                    shown.Add(element);
                }
                else if (element.gameObject.activeSelf)
                {
                    element.gameObject.SetActive(false);
                }
            }
            foreach (UIElement element in shown)
            {
                element.gameObject.SetActive(true);
            }
            Console.WriteLine(shown.Count > 0 ? "[ui] show " + elementName : "[ui] show " + elementName + " (no such element)");
        }

        public static UINotification ShowNotification(string prefabName, float lifetime, bool addToNotificationQueue,
            string title, string message, Sprite icon, string[] buttonNames, string[] buttonTexts,
            UnityAction[] buttonCallback, UnityAction hideCallback = null)
        {
            GameObject root = new GameObject(prefabName);
            Canvas canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
            if (canvas)
            {
                root.transform.SetParent(canvas.transform, false);
            }
            UINotification notification = root.AddComponent<UINotification>();
            notification.lifetime = lifetime;
            notification.hideCallback = hideCallback;
            notification.title = AddText(root.transform, "Title", title);
            notification.message = AddText(root.transform, "Message", message);

            List<string> names = new List<string>();
            int count = buttonNames != null ? buttonNames.Length : 0;
            for (int i = 0; i < count; i++)
            {
                GameObject buttonObject = new GameObject(buttonNames[i]);
                buttonObject.transform.SetParent(root.transform, false);
                Button button = buttonObject.AddComponent<Button>();
                UnityAction callback = buttonCallback != null && i < buttonCallback.Length ? buttonCallback[i] : null;
                button.onClick.AddListener(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    notification.Close();
                });
                string label = buttonTexts != null && i < buttonTexts.Length ? buttonTexts[i] : buttonNames[i];
                AddText(buttonObject.transform, "Text", label);
                names.Add(buttonNames[i]);
            }
            Console.WriteLine("[ui] notification " + title + ": " + message + " [" + string.Join(", ", names) + "]");
            return notification;
        }

        static Text AddText(Transform parent, string name, string value)
        {
            GameObject textObject = new GameObject(name);
            textObject.transform.SetParent(parent, false);
            Text text = textObject.AddComponent<Text>();
            text.text = value;
            return text;
        }
    }
}
