/*
 * Opens an external web page in the browser when its button is clicked.
 */
using UnityEngine;

namespace TalroDor
{
    public class OpenMoreGames : MonoBehaviour
    {
        public void OnClicked()
        {
            Application.OpenURL("http://u3d.as/9cs");
        }
    }
}
