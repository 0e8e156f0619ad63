// Stand-in for UnityEngine.GUI, GUIContent, GUIStyle and CanvasGroup. Nothing is drawn: GUI keeps the last box it
// was given (until EngineLoop.Reset); GUIStyle.CalcSize gives a plain size from the character count (6.5 pixels a
// character wide, 17 high).
namespace UnityEngine
{
    public class GUIContent
    {
        public string text = "";

        public GUIContent() { }
    }

    [System.Serializable]
    public class GUIStyle
    {
        public Vector2 CalcSize(GUIContent content)
        {
            const int s = 13;
            int n = content != null && content.text != null ? content.text.Length : 0;
            return new Vector2(n * s / 2f, s + 4f);
        }
    }

    public static class GUI
    {
        static GUI() { EngineLoop.Resetting += () => { lastBoxPosition = new Rect(); lastBoxText = null; }; }

        /// <summary>Stand-in: where the last box was given (nothing is drawn).</summary>
        public static Rect lastBoxPosition { get; private set; }

        /// <summary>Stand-in: the last box's text; null when none was given.</summary>
        public static string lastBoxText { get; private set; }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            lastBoxPosition = position;
            lastBoxText = text;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
