// Stand-in for Unity ARInterface's BoundedPlane (a stand-in, not the library): a detected plane's id, centre,
// rotation and size.
using UnityEngine;

namespace UnityARInterface
{
    public struct BoundedPlane
    {
        public string id;
        public Vector3 center;
        public Quaternion rotation;
        public Vector2 extents;
    }
}
