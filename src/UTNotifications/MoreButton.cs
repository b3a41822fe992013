/*
 * Toggles a popup menu on each click of its Button: one click instantiates PopupPrefab under the
 * parent Canvas and fills it from MenuItems, the next click destroys it. FindInstance returns a
 * MoreButton found in the scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications {
[RequireComponent(typeof(Button))]
public class MoreButton : MonoBehaviour {
    public GameObject PopupPrefab;
    public PopupMenuItem[] MenuItems;
    private GameObject popup;

    public static MoreButton FindInstance() {
        return FindObjectOfType<MoreButton>();
    }

    private void Start() {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick() {
        // A live popup means this click closes it, and clearing the field lets the next click
        // build a fresh one.
        if (popup != null) {
            Destroy(popup);
            popup = null;
        } else {
            popup = Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);
            Popup p = popup.GetComponent<Popup>();
            foreach (PopupMenuItem item in MenuItems) {
                p.AddItem(item.label, item.action);
            }
        }
    }

    public struct PopupMenuItem {
        public readonly string label;
        public readonly UnityAction action;

        public PopupMenuItem(string label, UnityAction action) {
            this.label = label;
            this.action = action;
        }
    }
}
}
