/*
 * Keeps a Button interactable only while every listed ValidatedInputField matches its pattern,
 * rechecking each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
[RequireComponent(typeof(Button))]
public class ValidatedInputDependent : MonoBehaviour {
    public bool AllowWhenPushDisabled;
    public ValidatedInputField[] ValidatedInputFields;
    private Button button;

    private void Start() {
        // With AllowWhenPushDisabled set and neither Firebase nor Amazon push enabled in Settings,
        // the component disables itself, so Update never runs and the button keeps its current
        // interactable state.
        if (AllowWhenPushDisabled && !PushNotificationsEnabled()) {
            enabled = false;
        } else {
            button = GetComponent<Button>();
        }
    }

    private void Update() {
        bool buttonActive = true;
        foreach (ValidatedInputField input in ValidatedInputFields) {
            if (!input.IsValid()) {
                buttonActive = false;
                break;
            }
        }
        button.interactable = buttonActive;
    }

    private bool PushNotificationsEnabled() {
        return Settings.Instance.PushNotificationsEnabledFirebase || Settings.Instance.PushNotificationsEnabledAmazon;
    }
}
}
