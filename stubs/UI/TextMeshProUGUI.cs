// Stand-in for TextMeshPro's TextMeshProUGUI (the outside library is not here; see README).
// Only the text and its colour are kept; nothing is laid out or drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
