/*
 * On the positive rating button, reports a good rating to the exit manager and hides its panel.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class ButtonRateUs : MonoBehaviour
    {
        public ExitManager exitManager;
		public GameObject panel;

        public void OnClikedRateUs()
        {
            exitManager.Good();
			panel.SetActive(false);
        }
    }
}
