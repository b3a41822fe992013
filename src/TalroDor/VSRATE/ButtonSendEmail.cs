/*
 * On the feedback button, reports a bad rating to the exit manager and hides its panel.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class ButtonSendEmail : MonoBehaviour
    {
        public ExitManager exitManager;
		public GameObject panel;

        public void OnClikedSendEmail()
        {
            exitManager.Bad();
			panel.SetActive(false);

        }
    }
}
