// Stand-in for the Unity ARKit plugin's plane anchor types and helpers in UnityEngine.XR.iOS (a stand-in, not the
// plugin): ARPlaneAnchor, ARPlaneAnchorGameObject, UnityARMatrixOps and UnityARUtility.
namespace UnityEngine.XR.iOS
{
    public struct ARPlaneAnchor
    {
        public string identifier;
        public Matrix4x4 transform;
        public Vector3 center;
        public Vector3 extent;
    }

    public class ARPlaneAnchorGameObject
    {
        public GameObject gameObject;
        public ARPlaneAnchor planeAnchor;
    }

    public class UnityARMatrixOps
    {
        // The translation column of a pose matrix.
        public static Vector3 GetPosition(Matrix4x4 matrix)
        {
            Vector4 position = matrix.GetColumn(3);
            return new Vector3(position.x, position.y, position.z);
        }

        // The rotation of a pose matrix, from its forward (z) and up (y) columns.
        public static Quaternion GetRotation(Matrix4x4 matrix)
        {
            return Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
        }
    }

    public class UnityARUtility
    {
        /// <summary>The prefab detected planes are shown with; nothing places plane objects here.</summary>
        public static void InitializePlanePrefab(GameObject go)
        {
        }
    }
}
