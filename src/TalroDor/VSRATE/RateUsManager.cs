/*
 * Drives a rating window through static calls. Awake stores the component in a static field, so
 * every static method uses the last instance to wake, and one must have woken before any of them
 * runs.
 */
using System;
using UnityEngine;

namespace TalroDor.VSRATE
{
    /// <summary>
    /// The rating window and the store and mail links, reached through static calls.
    /// </summary>
    public class RateUsManager : MonoBehaviour
    {
        public GameObject rateUsWindow;
        public RateUsSettings settings;

        static RateUsManager instance;

        void Awake()
        {
            instance = this;
        }

        public static void ShowRateUs(bool show)
        {
            instance.rateUsWindow.SetActive(show);
        }

        public static void HideRateUsWindows()
        {
            ShowRateUs(false);
        }

        public static bool RateUsIsVisible()
        {
            return instance.rateUsWindow.activeSelf;
        }

        public static void OpenRateUsURL()
        {
            // Builds a market: link from this app's own identifier.
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        public static void SendEmail()
        {
            RateUsSettings s = instance.settings;
            // Subject and body are percent-escaped for the mailto link; the address is added as it
            // stands.
            Application.OpenURL("mailto:" + s.email + "?subject=" + Uri.EscapeDataString(s.subject) + "&body=" + Uri.EscapeDataString(s.body));
        }
    }
}
