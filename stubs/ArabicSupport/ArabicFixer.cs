// Stand-in for ArabicSupport's ArabicFixer (a stand-in, not the library). It puts right-to-left text into
// left-to-right display order by reversing it; there are no glyph tables, so letters are not shaped.
using System.Globalization;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // Whole text elements are reversed so surrogate pairs and combining marks stay intact.
            TextElementEnumerator elements = StringInfo.GetTextElementEnumerator(str);
            StringBuilder reversed = new StringBuilder(str.Length);
            while (elements.MoveNext())
            {
                reversed.Insert(0, elements.GetTextElement());
            }
            return reversed.ToString();
        }
    }
}
