// Stand-in for UnityEngine.Screen: a 1920x1080 window by default; SetResolution and fullScreen record what
// was set; EngineLoop.Reset puts the defaults back.
using System.Linq;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        static readonly Resolution[] s_Default =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        static Resolution[] s_Resolutions = s_Default;

        static Screen()
        {
            EngineLoop.Resetting += () =>
            {
                s_Resolutions = s_Default;
                SetResolution(1920, 1080, true);
            };
        }

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// Fixed at 96, where Unity reports the device's dpi.
        /// </summary>
        public static float dpi { get { return 96f; } }

        /// <summary>The display's supported sizes; a test may set them.</summary>
        public static Resolution[] resolutions
        {
            get { return s_Resolutions.ToArray(); }
            set { s_Resolutions = value.ToArray(); }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        /// <summary>
        /// Takes effect at once, where Unity switches resolution only when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }
}
