// Stand-in for UnityEngine.Camera: nothing is rendered, but the projection is real. The camera looks down its
// transform's +Z; screen pixels start bottom-left and cover the camera's viewport rect of the Screen size.
// Camera.main is the first enabled camera tagged "MainCamera" on an active object.
namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public class Camera : Behaviour
    {
        bool m_CustomProjection;
        Matrix4x4 m_Projection;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public DepthTextureMode depthTextureMode;
        public RenderTexture targetTexture;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public StereoTargetEyeMask stereoTargetEye = StereoTargetEyeMask.Both;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>The path in use: the player setting (forward) unless one is chosen.</summary>
        public RenderingPath actualRenderingPath
        {
            get { return renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath; }
        }

        Rect PixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        float Aspect
        {
            get
            {
                Rect p = PixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
        }

        /// <summary>Set by a caller (AR), else made from the field of view or orthographic size.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_CustomProjection) return m_Projection;
                if (orthographic)
                {
                    float h = orthographicSize, w = h * Aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, Aspect, nearClipPlane, farClipPlane);
            }
            set
            {
                m_Projection = value;
                m_CustomProjection = true;
            }
        }

        Matrix4x4 WorldToCamera
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        float Depth(Vector3 world) { return Vector3.Dot(world - transform.position, transform.forward); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 ndc = (projectionMatrix * WorldToCamera).MultiplyPoint(position);
            return new Vector3(ndc.x * 0.5f + 0.5f, ndc.y * 0.5f + 0.5f, Depth(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = PixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        /// <summary>The world points on the near and far planes under a viewport point.</summary>
        void Unproject(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            Matrix4x4 inv = (projectionMatrix * WorldToCamera).inverse;
            float x = viewport.x * 2f - 1f, y = viewport.y * 2f - 1f;
            near = inv.MultiplyPoint(new Vector3(x, y, -1f));
            far = inv.MultiplyPoint(new Vector3(x, y, 1f));
        }

        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 near, far;
            Unproject(position, out near, out far);
            float dn = Depth(near), df = Depth(far);
            float t = df != dn ? (position.z - dn) / (df - dn) : 0f;
            return near + (far - near) * t;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewport(position));
        }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near, far;
            Unproject(ScreenToViewport(position), out near, out far);
            return new Ray(near, far - near);
        }

        Vector3 ScreenToViewport(Vector3 position)
        {
            Rect p = PixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }
    }
}
