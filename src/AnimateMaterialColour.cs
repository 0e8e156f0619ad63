/*
 * Applies colour to this object's renderer's own material each frame, so setting colour (for
 * example its alpha) animates that one renderer.
 */
using UnityEngine;

public class AnimateMaterialColour : MonoBehaviour
{
    public Color colour = Color.white;

    private Renderer rend;

    private void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    private void LateUpdate()
    {
        if (rend)
        {
            rend.material.color = colour;
        }
    }
}
