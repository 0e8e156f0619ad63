// Stand-in for UnityEngine.UI's Graphic, Text and Image: they keep what is set (colour, material, text, font,
// sprite) and draw nothing; CrossFadeAlpha only changes what is drawn, so it does nothing here.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
