/*
 * Sets the main camera to render a depth texture once, then removes itself.
 */
using UnityEngine;

public class CameraEnableDepthTexture : MonoBehaviour
{
    void Start()
    {
        Camera.main.depthTextureMode = DepthTextureMode.Depth;
        Destroy(this);
    }
}
