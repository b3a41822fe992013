/*
 * Greys out a button's child Text while the Button is not interactable, and restores the color the
 * text had at Start once it is, recoloring only when interactability changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
[RequireComponent(typeof(Button))]
public class ButtonHelper : MonoBehaviour {
    private Button button;
    private Text text;
    private Color initialColor;
    public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);
    /// <summary>
    /// Starts true, so a button disabled at start is greyed on the first Update.
    /// </summary>
    private bool lastInteractable = true;

    private void Start() {
        button = GetComponent<Button>();
        text = transform.GetComponentInChildren<Text>();
        initialColor = text.color;
    }

    private void Update() {
        if (lastInteractable != button.interactable) {
            lastInteractable = button.interactable;
            text.color = lastInteractable ? initialColor : DisabledColor;
        }
    }
}
}
