/*
 * Persists a Toggle's state in PlayerPrefs as 1 or 0 under a key from SampleUtils.UniqueName,
 * restoring it on Awake and saving it on every change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
[RequireComponent(typeof(Toggle))]
public class RememberValueToggle : MonoBehaviour {
    private Toggle toggle;
    private string uniqueName;

    private void Awake() {
        toggle = GetComponent<Toggle>();
        uniqueName = SampleUtils.UniqueName(transform);
        // Any stored value other than 0 reads as on.
        toggle.isOn = PlayerPrefs.GetInt(uniqueName, toggle.isOn ? 1 : 0) == 0 ? false : true;
        toggle.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(bool value) {
        PlayerPrefs.SetInt(uniqueName, value ? 1 : 0);
    }
}
}
