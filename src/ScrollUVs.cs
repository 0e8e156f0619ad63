/*
 * Scrolls the main texture of this object's renderer material by scrollSpeed UV units per second
 * while enabled; disabling it stops the scroll where it is.
 */
using UnityEngine;

public class ScrollUVs : MonoBehaviour
{
    public Vector2 scrollSpeed = new Vector2(0.1f, 0.0f);

    private Material mat;

    private void Awake()
    {
        Renderer rend = GetComponent<Renderer>();
        if (rend)
        {
            mat = rend.material;
        }
    }

    private void Update()
    {
        if (null == mat)
        {
            return;
        }
        mat.mainTextureOffset = mat.mainTextureOffset + scrollSpeed * Time.deltaTime;
    }
}
