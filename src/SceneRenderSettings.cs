/*
 * Captures fog settings in the editor and pushes them into the global RenderSettings when this
 * object wakes, so each scene can carry its own fog.
 */
using UnityEngine;

public class SceneRenderSettings : MonoBehaviour {

    // Render settings for each scene.
    
    public bool fog;
    public Color fogColor;
    public float fogDensity;
    public float fogEndDistance;
    public FogMode fogMode;
    public float fogStartDistance;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so a new instance
    /// starts from the fog currently in use.
    /// </summary>
    void Reset()
    {
        // Get the current settings from whatever the application is currently set to.
        this.fog = RenderSettings.fog;
        this.fogColor = RenderSettings.fogColor;
        this.fogDensity = RenderSettings.fogDensity;
        this.fogEndDistance = RenderSettings.fogEndDistance;
        this.fogMode = RenderSettings.fogMode;
        this.fogStartDistance = RenderSettings.fogStartDistance;
    }

    void Awake()
    {
        // Apply settings to the renderer.
        RenderSettings.fog = this.fog;
        RenderSettings.fogColor = this.fogColor;
        RenderSettings.fogDensity = this.fogDensity;
        RenderSettings.fogEndDistance = this.fogEndDistance;
        RenderSettings.fogMode = this.fogMode;
        RenderSettings.fogStartDistance = this.fogStartDistance;
    }
}
