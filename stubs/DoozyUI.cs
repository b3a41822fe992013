// Stand-in for DoozyUI (Doozy Entertainment): a plain stand-in with only the members the game calls.
// Screens are UIElement objects shown and hidden by activating them; a notification is built from
// plain UI objects, one Button per answer.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string elementName;
        public string elementCategory;

        /// <summary>Shown during the first frame, then hidden after that frame's Updates.</summary>
        public bool startHidden;

        void LateUpdate()
        {
            if (startHidden)
            {
                startHidden = false;
                gameObject.SetActive(false);
            }
        }
    }

    public class UINotification : MonoBehaviour
    {
    }

    public static class UIManager
    {
        /// <summary>Hides the category's other elements first, then shows the named one.</summary>
        public static void ShowUiElementAndHideAllTheOthers(string elementName, string elementCategory, bool instantAction = false, bool disableWhenHidden = false)
        {
            UIElement[] elements = UnityEngine.Object.FindObjectsOfType<UIElement>(true);
            foreach (UIElement element in elements)
                if (element.elementCategory == elementCategory)
                    element.startHidden = false;
            foreach (UIElement element in elements)
                if (element.elementCategory == elementCategory && element.elementName != elementName)
                    element.gameObject.SetActive(false);
            Console.WriteLine("[ui] show " + elementName);
            foreach (UIElement element in elements)
                if (element.elementCategory == elementCategory && element.elementName == elementName)
                    element.gameObject.SetActive(true);
        }

        /// <summary>A notification under the canvas with a Button per name; a button runs its
        /// callback, then closes the notification.</summary>
        public static void ShowNotification(string prefabName, float lifetime, bool addToNotificationQueue, string title, string message,
            Sprite icon, string[] buttonNames, string[] buttonTexts, UnityAction[] buttonCallback, UnityAction hideCallback)
        {
            GameObject notification = new GameObject(prefabName);
            Canvas canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
            if (canvas)
                notification.transform.SetParent(canvas.transform, false);
            notification.AddComponent<UINotification>();
            notification.AddComponent<Text>().text = title + ": " + message;
            for (int i = 0; i < buttonNames.Length; i++)
            {
                Button button = new GameObject(buttonNames[i]).AddComponent<Button>();
                button.transform.SetParent(notification.transform, false);
                button.gameObject.AddComponent<Text>().text = buttonTexts[i];
                UnityAction callback = buttonCallback[i];
                button.onClick.AddListener(() =>
                {
                    callback();
                    UnityEngine.Object.Destroy(notification);
                });
            }
            Console.WriteLine("[ui] notification " + title + ": " + message + " [" + string.Join(", ", buttonTexts) + "]");
        }
    }
}
