/*
 * Image effect that runs the camera image through a material built from curShader and passes it
 * brightness, saturation and contrast. Without a shader the image is copied unchanged. The
 * material is made on first use, and OnDisable destroys it. Each frame the D-pad of the active
 * InControl device steps brightness and saturation by 0.1.
 */
using InControl;
using UnityEngine;

[ExecuteInEditMode]
public class GammaControl : MonoBehaviour
{
    public Shader curShader;
    public float brightnessAmount = 1.0f;
    public float saturationAmount = 1.0f;
    public float contrastAmount = 1.0f;

    private Material curMaterial;

    Material material
    {
        get
        {
            if (curMaterial == null)
            {
                curMaterial = new Material(curShader);
                // HideAndDontSave keeps the material out of the hierarchy and the saved scene, so
                // it has to be destroyed by hand.
                curMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return curMaterial;
        }
    }

    void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }
    }

    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (curShader != null)
        {
            material.SetFloat("_BrightnessAmount", brightnessAmount);
            material.SetFloat("_SaturationAmount", saturationAmount);
            material.SetFloat("_ContrastAmount", contrastAmount);

            Graphics.Blit(sourceTexture, destTexture, material);
        }
        else
        {
            Graphics.Blit(sourceTexture, destTexture);
        }
    }

    private void Update()
    {
        if (InputManager.ActiveDevice.DPadUp.WasPressed)
            brightnessAmount += 0.1f;
        if (InputManager.ActiveDevice.DPadDown.WasPressed)
            brightnessAmount -= 0.1f;
        if (InputManager.ActiveDevice.DPadLeft.WasPressed)
            saturationAmount -= 0.1f;
        if (InputManager.ActiveDevice.DPadRight.WasPressed)
            saturationAmount += 0.1f;
        // Clamping runs after the D-pad steps, so brightness stays in 0 to 1.5, saturation in 0 to
        // 2 and contrast in 0 to 3; brightness 1.5 plus 0.1 gives 1.6, which clamps back to 1.5.
        brightnessAmount = Mathf.Clamp(brightnessAmount, 0, 1.5f);
        saturationAmount = Mathf.Clamp(saturationAmount, 0, 2.0f);
        contrastAmount = Mathf.Clamp(contrastAmount, 0, 3.0f);
    }

    void OnDisable()
    {
        if (curMaterial)
        {
            DestroyImmediate(curMaterial);
        }
    }
}
