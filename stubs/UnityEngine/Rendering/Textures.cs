// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, MovieTexture and Sprite: image assets without
// pixels. A MovieTexture keeps its play state (Play/Pause/Stop) and its duration; it shows nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public sealed class MovieTexture : Texture
    {
        readonly float m_Duration;

        /// <summary>Stand-in: a movie of that many seconds (the real one comes from an imported file).</summary>
        public MovieTexture(float duration) { m_Duration = duration; }

        public float duration { get { return m_Duration; } }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }
    }
}
