// Stand-in for TextMesh Pro (Unity, TMPro): a plain stand-in with only the members the game calls.
// Text components that hold a string; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }
    }

    /// <summary>TextMesh Pro text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>TextMesh Pro text in the 3D world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
