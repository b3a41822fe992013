/*
 * Raycast filter that rejects every hit, so the graphic it sits on never catches UI clicks.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class GraphicIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
    {
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            print("screenPoint = " + screenPoint);
            return false;
        }
    }
}
