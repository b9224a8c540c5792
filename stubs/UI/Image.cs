// Stand-in for Unity UI's UnityEngine.UI.Image (the com.unity.ugui package is not here; see README).
// Unity puts Graphic between Behaviour and Image; this stand-in skips it.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        // Unity clamps the fill to [0, 1].
        public float fillAmount
        {
            get { return fill; }
            set { fill = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
