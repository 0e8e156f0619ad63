// Stand-in for the Standard Assets image effects the game names (a stand-in, not the package): PostEffectsBase and
// GlobalFog (global namespace) and UnityStandardAssets.ImageEffects.ImageEffectBase. Nothing is rendered.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
}

public class GlobalFog : MonoBehaviour
{
}

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        private Material m_Material;

        protected virtual void Start()
        {
        }

        // Made from the shader on first use, so it is never null.
        protected Material material
        {
            get
            {
                if (null == m_Material)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }
    }
}
