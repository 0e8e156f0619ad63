/*
 * After its camera renders, draws a full-screen quad in the chosen colour over the view. The quad
 * uses the assigned shader, or a shader looked up by name when none is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFade : MonoBehaviour
{
    public Shader shader;
    public Color colour;

    Material fadeMaterial;

    void Awake()
    {
        // The shader is read only here, so assigning one after Awake has no effect.
        fadeMaterial = new Material((null == shader) ? Shader.Find("Oculus/Unlit Transparent Color") : shader);        
    }

    void OnPostRender()
    {
        fadeMaterial.color = colour;
        fadeMaterial.SetPass(0);

        GL.PushMatrix();
        GL.LoadOrtho();

        GL.Color(fadeMaterial.color);

        // Draw a quad over the whole screen
        GL.Begin(GL.QUADS);
        GL.Vertex3(0, 0, -12);
        GL.Vertex3(0, 1, -12);
        GL.Vertex3(1, 1, -12);
        GL.Vertex3(1, 0, -12);
        GL.End();

        GL.PopMatrix();
    }
}
