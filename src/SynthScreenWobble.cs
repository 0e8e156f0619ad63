using UnityEngine;

// This script applies a wave distortion effect across the entire screen. It is attached to a camera.

[ExecuteInEditMode]
public class SynthScreenWobble : UnityStandardAssets.ImageEffects.ImageEffectBase
{

    public Transform centrePoint;
    public float waveRadius = 0.05f;
    public float waveSpeed = 1.0f;
    public AudioClip sndKick;
    public AnimationCurve waveSpeedCurve;
    private float whRatio;
    private float startTime;
    private bool renderWobble = false;
    private float crestDistance = 0.25f;

    // Renders the image with the distortion effect
    void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, Vector2 center)
    {

        material.SetFloat("_CrestDist", crestDistance);			// Pass the current crest distance to the shader
        material.SetVector("_CentrePoint", new Vector4(center.x, center.y, 0, 1));			// Pass the ripple epicentre to the shader
        Graphics.Blit(source, destination, material);		    	// Render the image using the shader

    }

    // Use this for initialization
    protected override void Start()
    {

        // Calculate the width-height ratio of the screen
        whRatio = (float)Screen.width / (float)Screen.height;

        // Set the width ratio, wave radius and current crest distance on the shader
        material.SetFloat("_WhRatio", whRatio);
        material.SetFloat("_WaveRadius", waveRadius);
        material.SetFloat("_CrestDist", 0);

    }

    // Update is called once per frame
    void Update()
    {
        if (renderWobble)
        {
            // Normalised time since the kick: t runs from 0 to 1 over waveSpeed seconds and is
            // used as input to the curve.
            float t = (Time.time - startTime) / waveSpeed;
            crestDistance = waveSpeedCurve.Evaluate(t); // Update the current position from the wave speed curve
            // The wobble stops once t passes 1, so the curve only needs to be defined from 0 to 1.
            if (1.0f < t) // If the crest has moved off the screen...
            {
                renderWobble = false;

            }
        }
        else
        {
            // Only starts a new ripple after the previous one has finished.
            if (Input.GetKeyDown(KeyCode.B))
            {
                // Allow the wobble rendering and note the start time
                renderWobble = true;
                startTime = Time.time;
            }
        }
    }


    // Set the distortion modifiers before passing to the script
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // When no wobble is active, the image is copied through unchanged.
        if (renderWobble)
        {
            // Screen pixels are divided by the screen size to give 0 to 1 UVs for the shader.
            Vector2 center = GetComponent<Camera>().WorldToScreenPoint(centrePoint.position);
            // Pass the screen UV coords of the distortion epicentre to the shader

            RenderDistortion(material, source, destination, new Vector2(center.x / Screen.width, center.y / Screen.height));
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }
}
