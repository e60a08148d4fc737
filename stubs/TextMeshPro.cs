// Stand-in for TextMeshPro: text components that hold what they show; nothing is rendered.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TextMeshPro : Component
    {
        public TextAlignmentOptions alignment;
        public float fontSize;
        public string text = string.Empty;
        public Color32 color;
    }

    public class TextMeshProUGUI : Component
    {
        public string text = string.Empty;
    }
}
