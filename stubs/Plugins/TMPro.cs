// Stand-in for TextMesh Pro: text components keep their text and colour and measure their height by lines; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private const float LineHeight = 1.2f;
        private const float CharacterWidth = 0.5f;

        public virtual string text { get; set; } = "";

        public float fontSize { get; set; } = 36f;

        public float renderedHeight => LineCount() * fontSize * LineHeight;

        private int LineCount()
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            float width = transform is RectTransform rect ? rect.sizeDelta.x : 0f;
            int perLine = width > 0f ? Math.Max(1, (int)(width / (fontSize * CharacterWidth))) : 0;
            int lines = 0;
            foreach (string paragraph in text.Split('\n'))
            {
                lines += perLine > 0 ? Math.Max(1, (paragraph.Length + perLine - 1) / perLine) : 1;
            }
            return lines;
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
