// Stand-in for UnityEngine.U2D.SpriteAtlas: a named set of sprites. The real asset is packed in the editor;
// here a host or test fills it with the stand-in member Add. GetSprite returns a clone named "<name>(Clone)",
// as the engine does, or null.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<Sprite> m_Sprites = new List<Sprite>();

        /// <summary>Stand-in: adds a sprite to the atlas.</summary>
        public void Add(Sprite sprite) { m_Sprites.Add(sprite); }

        public int spriteCount { get { return m_Sprites.Count; } }

        public Sprite GetSprite(string name)
        {
            foreach (Sprite s in m_Sprites)
                if (s.name == name) return Instantiate(s);
            return null;
        }
    }
}
