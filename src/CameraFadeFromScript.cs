/*
 * After each render of its camera, draws a full-screen quad in the chosen colour. The material
 * exists only once SetShader has been called, so SetShader must run before the camera first
 * renders.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFadeFromScript : MonoBehaviour
{
    public Color colour;
    Material fadeMaterial;

    public void SetShader(Shader s)
    {
        fadeMaterial = new Material(s);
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
