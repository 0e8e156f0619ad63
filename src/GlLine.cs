/*
 * After its camera renders, draws every line registered with the GlLineServer singleton as its own
 * coloured GL line between two world points.
 */
using UnityEngine;

public class GlLineRenderer : MonoBehaviour
{
    void OnPostRender()
    {
        foreach (GlLine l in SingletonMonoBehaviour<GlLineServer>.Instance.Lines)
        {
            GL.Begin(GL.LINES);
            GL.Color(l.clr);
            GL.Vertex(l.P0);
            GL.Vertex(l.P1);
            GL.End();
        }
    }
}

public class GlLine
{
    public Vector3 P0, P1;
    public Color clr;
}
