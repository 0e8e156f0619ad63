/*
 * Drives the scene camera from the device camera. Just before each render it copies the session's
 * projection matrix and camera pose onto the camera's local transform, and sets the camera's
 * parent, the rig, to a uniform ArScale. The ArScale and Rotation setters and
 * PutSceneRootAtThisPoint move the rig so that scaling and rotating happen about SceneRoot. Awake
 * takes SceneRoot from ArSceneSetup, and Start fetches the session and subscribes to
 * Application.onBeforeRender; OnDestroy removes that subscription.
 */
using UnityEngine;
using UnityEngine.XR.iOS;

/** This is our own instance of the AR Camera manager, which doesn't rely on any existing AR manager. It has
 *	the following responsibilities:
 *		- update the position & rotation of our scene camera according to that of the AR camera.
 *		- scale the AR camera's parent to the AR scale given by m_arScale.
 * */
public class GnogArCameraManager : MonoBehaviour
{
	// the scene camera we want to move to follow AR camera position and orientation.
	public Camera m_camera;

	private UnityARSessionNativeInterface m_nativeArInterface;

	private Material savedClearMaterial;

	// the world-space point around which the AR camera's parent is positioned, scaled and rotated.

	private Vector3 m_sceneRoot = Vector3.zero;

	/// <summary>
	/// Serialized, so a scene can override the default of 3.
	/// </summary>
	[SerializeField]
	private float m_arScale = 3f;

	public Vector3 SceneRoot
	{
		get { return m_sceneRoot; }
		set { m_sceneRoot = value; }
	}

	//	Setting the scale also repositions the AR camera's parent relative to SceneRoot.
	public float ArScale 
	{ 
		get { return m_arScale; }
		set 
		{ 
			m_arScale = value;

			Transform arCamRep = this.m_camera.transform.parent;
			if (arCamRep) 
			{
				// SceneRoot in the rig's local space, which includes its current scale and
				// rotation.
				Vector3 localPos = arCamRep.InverseTransformPoint (SceneRoot);
				// Only the position is set here; the new scale reaches the rig in OnBeforeRender.
				// E.g. with the rig at the origin, unrotated and at scale 1, SceneRoot (0,0,2) and
				// scale 3: localPos is (0,0,2), so the rig moves to (0,0,-6)+(0,0,2) = (0,0,-4).
				arCamRep.localPosition = (-localPos * ArScale) + SceneRoot;
			}
		}
	}

	// so that the camera's "reported" pitch, yaw, roll will actually follow our 'faked' camera view transform
	private Quaternion m_rotation = Quaternion.identity;
	private Quaternion m_invRotation = Quaternion.identity;

	public Quaternion Rotation
	{
		set
		{
			Transform arCamRoot = this.m_camera.transform.parent;
			if (arCamRoot) 
			{
				m_rotation = value;

				// The rig gets the inverse rotation, so the scene appears turned by the given
				// value. The position offset is turned as well, so the pivot stays at SceneRoot.
				// If the rig is missing, the value is not stored.
				m_invRotation = Quaternion.Inverse (Rotation);
				Vector3 localPos = arCamRoot.InverseTransformPoint (SceneRoot);
				arCamRoot.localPosition = (m_invRotation * (-localPos * ArScale)) + SceneRoot;
				arCamRoot.localRotation = m_invRotation;
			}
		}
		get { return m_rotation; }
	}

	public void SetSession(UnityARSessionNativeInterface s)
	{
		// A session set before Start is replaced there by the shared native interface.
		m_nativeArInterface = s;
	}

	//	Moves the AR camera's parent so that the given point lines up with the scene root.
	//	This function call moves the camera rig, not m_sceneRoot.
	//	NB!! WORLD SPACE ONLY!!
	public void PutSceneRootAtThisPoint(Vector3 point)
	{
		Transform arCamRoot = this.m_camera.transform.parent;
		if (arCamRoot)
		{
			// SceneRoot is subtracted before the conversion and not added back afterwards.
			// m_invRotation stays identity until Rotation is set. E.g. with the rig at the origin,
			// unrotated and at scale 1, SceneRoot zero and ArScale 3, the point (1,0,1) moves the
			// rig to (-3,0,-3).
			Vector3 localPos = arCamRoot.InverseTransformPoint (point - SceneRoot);
			arCamRoot.localPosition = (m_invRotation * (-localPos * ArScale));
		}
	}

	// when plane anchored, we need to record the pos and rot of this camera
	// also the parent (root) of us, because in iOS, we are scaling it.
	public void SaveArCamSetup() 
	{
		// Needs m_camera to have a parent, because SetArCamTransform also reads the parent's pose.
		IosArMeta.Instance.SetArCamTransform (m_camera.transform);
	}

	// We assume eventually GnogArCameraManager will, in the first instance AT LEAST, have the same lifecycle as our LevelMaster.
	// We should never have to worry about 'turning on' or off or whatever here. If the AR / Scene camera are present, we need to be 'on'.
	void Awake()
	{
		// no need for ARKit when in the editor
		if (Application.isEditor) {
			// Destroying the component means Start and the render hook never run on it.
			Destroy (this);
			return;
		}

		if (!IosArMeta.Instance.IsArKitSupported) {
			Destroy (this);
			return;
		}

		//	Now because the AnchorManager is creating all planes relative to AR CAMERA's parent object,
		//	we won't need to set things up based on SceneRecentre. Will keep the code here just in case.
		ArSceneSetup arSceneSetupMain = GetComponent<ArSceneSetup> ();
		if (arSceneSetupMain) {
			// Captured once, as the recentre point's world position at Awake.
			SceneRoot = arSceneSetupMain.m_arSceneRecentrePoint.position;
		}
	}

	void Start()
	{
		if( !IosArMeta.Instance || !IosArMeta.Instance.IsArKitRunning ) {
			Destroy (this);
			return;
		}
		
		// Attach the native interface - the UnityARSessionNativeInterface (GetARSessionNativeInterface) [the actual AR manager].
		// from what I can tell, we no longer use anchor, but we still need interfaces, such as GetCameraProjection()
		// so that we can correctly calculate AR Camera's projection matrix.
		m_nativeArInterface = UnityARSessionNativeInterface.GetARSessionNativeInterface ();

		// if the user hasn't rigged us up manually, we expect to rig to the main camera.
		if (null==m_camera) {
			// Without an assigned camera, the one tagged main is used.
			m_camera = Camera.main;
		}

		// Running just before rendering applies the pose after Update, so that frame already shows
		// it.
		Application.onBeforeRender += this.OnBeforeRender;
	}

	// Each frame, we need to manually update the AR camera's position & rotation relative to its parent
	void OnBeforeRender()
	{
		// Taking the projection from the session makes the scene line up with the device camera
		// image.
		m_camera.projectionMatrix = m_nativeArInterface.GetCameraProjection ();

		Matrix4x4 matrix = m_nativeArInterface.GetCameraPose ();

		// The pose is written as local values, so the rig's scale maps device motion into the
		// scene. At ArScale 3, moving the device 1 m moves the camera 3 units.
		m_camera.transform.localPosition = UnityARMatrixOps.GetPosition (matrix);
		m_camera.transform.localRotation = UnityARMatrixOps.GetRotation (matrix);

		Transform arCamR = m_camera.transform.parent;
		if (null != arCamR) {
			// Reapplied every frame, so a new ArScale takes effect on the next render.
			arCamR.localScale = Vector3.one * ArScale;
		}
		
	}

	void OnDestroy()
	{
		// The render event is static, so the handler must be removed or it would keep running
		// after destruction.
		Application.onBeforeRender -= this.OnBeforeRender;
	}
}
