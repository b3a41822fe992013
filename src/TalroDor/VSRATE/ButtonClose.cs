/*
 * Button handler that hides the rating windows through RateUsManager.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class ButtonClose : MonoBehaviour
    {      
        public void OnClickedClose()
        {
            RateUsManager.HideRateUsWindows();
        }
    }
}
