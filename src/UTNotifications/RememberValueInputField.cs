/*
 * Persists an InputField's text in PlayerPrefs under a key from SampleUtils.UniqueName, restoring
 * it on Awake with the current text as default and saving it whenever editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
[RequireComponent(typeof(InputField))]
public class RememberValueInputField : MonoBehaviour {
    private InputField inputField;
    private string uniqueName;

    private void Awake() {
        inputField = GetComponent<InputField>();
        uniqueName = SampleUtils.UniqueName(transform);
        inputField.text = PlayerPrefs.GetString(uniqueName, inputField.text);
        inputField.onEndEdit.AddListener(OnEndEdit);
    }

    private void OnEndEdit(string value) {
        PlayerPrefs.SetString(uniqueName, value);
    }
}
}
