// Stand-in for UnityEngine.RenderSettings (fog values keep what is set; back to the defaults on
// EngineLoop.Reset), QualitySettings, SystemInfo, Graphics and GL. Nothing is drawn: Blit does nothing, and GL keeps
// the colour and the vertices of the last shape it was given.
namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        static RenderSettings()
        {
            Defaults();
            EngineLoop.Resetting += Defaults;
        }

        static void Defaults()
        {
            fog = false;
            fogMode = FogMode.ExponentialSquared;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            fogDensity = 0.01f;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }

        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        /// <summary>Image effects are accepted (their Blit draws nothing).</summary>
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;

        static readonly System.Collections.Generic.List<Vector3> s_Shape = new System.Collections.Generic.List<Vector3>();

        static GL()
        {
            EngineLoop.Resetting += () =>
            {
                color = new Color();
                lastShape = new Vector3[0];
            };
        }

        /// <summary>Stand-in: the colour last given.</summary>
        public static Color color { get; private set; }

        /// <summary>Stand-in: the vertices given between the last Begin and End (nothing is drawn).</summary>
        public static Vector3[] lastShape { get; private set; } = new Vector3[0];

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { s_Shape.Clear(); }
        public static void End() { lastShape = s_Shape.ToArray(); }
        public static void Color(Color c) { color = c; }
        public static void Vertex(Vector3 v) { s_Shape.Add(v); }
        public static void Vertex3(float x, float y, float z) { s_Shape.Add(new Vector3(x, y, z)); }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Equal = 3, NotEqual = 6, Always = 8 }

    public enum StencilOp { Replace = 2 }
}
