/*
 * Toggle button for the rating windows: a click flips their visibility, and the label is rewritten
 * every frame to match the current state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.VSRATE
{
	public class ButtonShowRatingWindows : MonoBehaviour
	{
        public Text text;

        private void Update()
        {
            SetText();
        }

        public void OnClicked()
		{
            // Passes the opposite of the current visibility, so each click toggles it.
            RateUsManager.ShowRateUs(!RateUsManager.RateUsIsVisible());
		}

        private void SetText()
        {
            if (RateUsManager.RateUsIsVisible())
            {              
                text.text = "Hide Rating Windows";
            }
            else
            {
                text.text = "Show Rating Windows";
            }
        }
    }
}
