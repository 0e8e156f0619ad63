/*
 * Applies colour to a shared material each frame, so every renderer using that material changes
 * together. The material defaults to this object's renderer's shared material.
 */
using UnityEngine;

public class AnimateSharedMaterialColour : MonoBehaviour
{
    public Color colour = Color.white;
    public Material material;

    private void Awake()
    {
        if (null == material)
        {
            Renderer rend = GetComponent<Renderer>();
            if (rend)
            {
                material = rend.sharedMaterial;
            }
        }
    }

    private void LateUpdate()
    {
        if (material)
        {
            material.color = colour;
        }
    }
}
