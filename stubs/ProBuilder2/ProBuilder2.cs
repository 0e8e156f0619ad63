// Stand-in for ProBuilder2.Common (a stand-in, not the library): pb_Object, pb_Face, pb_ShapeGenerator, pb_Constant
// and Axis. Shapes keep their faces, vertices, face materials and vertex colours; nothing is drawn.
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis
    {
        Up
    }

    public class pb_Face
    {
        public int[] distinctIndices;
        public Material material;

        public pb_Face(int[] distinctIndices)
        {
            this.distinctIndices = distinctIndices;
        }
    }

    public class pb_Object : MonoBehaviour
    {
        public pb_Face[] faces { get; private set; }
        public Vector3[] vertices { get; private set; }

        // One colour per vertex, set through SetFaceColor.
        public Color[] colors { get; private set; }

        internal void Build(Vector3[] newVertices, pb_Face[] newFaces)
        {
            vertices = newVertices;
            faces = newFaces;
            colors = new Color[newVertices.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }
        }

        public void SetFaceMaterial(pb_Face[] faceList, Material material)
        {
            foreach (pb_Face face in faceList)
            {
                face.material = material;
            }
        }

        public void SetFaceColor(pb_Face face, Color color)
        {
            foreach (int i in face.distinctIndices)
            {
                colors[i] = color;
            }
        }

        // The stand-in keeps no render mesh, so these have nothing to rebuild.
        public void ToMesh()
        {
        }

        public void Refresh()
        {
        }

        public void RefreshColors()
        {
        }
    }

    public static class pb_ShapeGenerator
    {
        /// <summary>
        /// A flat grid on a new GameObject, centred on its origin and facing up: width along x and length along z,
        /// cut into (widthCuts + 1) by (heightCuts + 1) quads with four vertices each.
        /// </summary>
        public static pb_Object PlaneGenerator(float length, float width, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            int columns = widthCuts + 1;
            int rows = heightCuts + 1;
            float cellX = width / columns;
            float cellZ = length / rows;
            Vector3[] vertices = new Vector3[columns * rows * 4];
            pb_Face[] faces = new pb_Face[columns * rows];

            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    int face = row * columns + column;
                    int v = face * 4;
                    float x0 = -width / 2f + column * cellX;
                    float z0 = -length / 2f + row * cellZ;
                    vertices[v] = new Vector3(x0, 0f, z0);
                    vertices[v + 1] = new Vector3(x0 + cellX, 0f, z0);
                    vertices[v + 2] = new Vector3(x0, 0f, z0 + cellZ);
                    vertices[v + 3] = new Vector3(x0 + cellX, 0f, z0 + cellZ);
                    faces[face] = new pb_Face(new int[] { v, v + 1, v + 2, v + 3 });
                }
            }

            pb_Object pb = new GameObject("Plane").AddComponent<pb_Object>();
            pb.Build(vertices, faces);
            return pb;
        }
    }

    public static class pb_Constant
    {
        private static Material defaultMaterial;

        public static Material DefaultMaterial
        {
            get
            {
                if (null == defaultMaterial)
                {
                    defaultMaterial = new Material((Shader)null);
                    defaultMaterial.name = "Default";
                }
                return defaultMaterial;
            }
        }
    }
}
