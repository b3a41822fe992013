/*
 * Checks an InputField's text against the RequiredPattern regex and shows the child object named
 * Incorrect whenever the text does not match; IsValid lets other components query the same check.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
[RequireComponent(typeof(InputField))]
public class ValidatedInputField : MonoBehaviour {
    public string RequiredPattern;
    private Regex regex;
    private InputField inputField;
    private GameObject incorrect;

    public bool IsValid() {
        return regex.IsMatch(inputField.text);
    }

    public string text {
        get { return inputField.text; }
        set { inputField.text = value; }
    }

    private void Awake() {
        regex = new Regex(RequiredPattern);
        inputField = GetComponent<InputField>();
        incorrect = transform.Find("Incorrect").gameObject;
        inputField.onValueChanged.AddListener(OnValueChanged);
    }

    private void Start() {
        // Sets the marker for the text already present at Start, which no value-change event has
        // reported.
        OnValueChanged(inputField.text);
    }

    private void OnValueChanged(string value) {
        incorrect.SetActive(!IsValid());
    }
}
}
