// Stand-in for UnityEngine.TextMesh, Font, CharacterInfo, FontStyle and TextAsset. Text is kept, not drawn.
// A font answers every character with a plain advance of half the font size (the font's own size, 16, when
// the size asked is 0), in place of real glyph metrics.
namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int advance;
    }

    public class Font : Object
    {
        public Material material;

        public Font() { }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size > 0 ? size : 16;
            info = new CharacterInfo { advance = s / 2 };
            return true;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public Color color = Color.white;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1f;
    }
}
