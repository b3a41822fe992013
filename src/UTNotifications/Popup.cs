/*
 * Builds popup menu rows: each AddItem call instantiates ItemPrefab under this object, sets the
 * row's first child Text to the label and adds the action as its click listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications {
public class Popup : MonoBehaviour {
    public GameObject ItemPrefab;

    public void AddItem(string label, UnityAction action) {
        GameObject item = Instantiate(ItemPrefab, transform, false);

        Text text = item.GetComponentInChildren<Text>();
        text.text = label;

        Button button = item.GetComponentInChildren<Button>();
        button.onClick.AddListener(action);
    }
}
}
