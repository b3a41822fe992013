/*
 * Hides its GameObject until the Manager reports initialization, then shows it and unsubscribes;
 * OnDestroy also unsubscribes, so the handler is not left on the Manager after this object is
 * gone.
 */
using UnityEngine;

namespace UTNotifications {
public class WaitForInitialized : MonoBehaviour {
    private void Start() {
        if (!Manager.Instance.Initialized) {
            Manager.Instance.OnInitialized += OnInitialized;

            gameObject.SetActive(false);
        }
    }

    private void OnDestroy() {
        if (Manager.Instance != null) {
            Manager.Instance.OnInitialized -= OnInitialized;
        }
    }

    private void OnInitialized() {
        gameObject.SetActive(true);
        Manager.Instance.OnInitialized -= OnInitialized;
    }
}
}
