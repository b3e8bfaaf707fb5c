// Stand-in for TextMeshPro's text components, which can't be had here: a text and its colour.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string m_text = "";
        public Color color = Color.white;

        public string text
        {
            get => m_text;
            set => m_text = value;
        }

        public void SetText(string sourceText) => m_text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
