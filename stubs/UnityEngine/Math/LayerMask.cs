// Stand-in for UnityEngine's LayerMask: a 32-bit layer mask, and layer names to indices (the engine's
// built-in layers plus the game's own layers at fixed indices from 8).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] LayerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "GUI",
        };

        private int m_Mask;

        public int value => m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // Index of the named layer, or -1.
        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(LayerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
