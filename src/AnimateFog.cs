/*
 * Copies the public fog settings into the global RenderSettings at start and again every frame, in
 * edit mode too, so changes from the Inspector or from animation show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateFog : MonoBehaviour
{
    public FogMode fogMode = FogMode.Linear;
    public Color fogColour = Color.white;
    public float fogStartDistance;
    public float fogEndDistance = 10.0f;
    public float fogDensity = 1.0f;

    private void SetAll()
    {
        RenderSettings.fogMode = fogMode;
        RenderSettings.fogColor = fogColour;

        RenderSettings.fogStartDistance = fogStartDistance;
        RenderSettings.fogEndDistance = fogEndDistance;

        RenderSettings.fogDensity = fogDensity;
    }

    void Start()
    {
        SetAll();
    }

    void Update()
    {
        SetAll();
    }
}
