/*
 * Holds the AR state shared across scenes: support and running flags, camera permission, the plane
 * anchor manager and the stored anchor and camera poses. Awake probes for world-tracking support.
 * Start then fetches the native session and registers the plane prefab. StartArSession builds a
 * GnogArAnchorManager, runs a horizontal plane-detection session and asks for camera permission.
 * FinishArSession clears the flags and disposes of the manager, so a later start begins fresh.
 * DoReturnToLvlSelAr loads the AR level selector and restarts AR there.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.XR.iOS;

/** Contains anything specific to Gnog's design for this AR platform.  */
public class IosArMeta : SingletonMonoBehaviour<IosArMeta> {
	/// <summary>Our default plane prefab. This plane will be updated by Unity's ARKit camera handler, whenever a new flat PLANE
	/// is discovered.</summary>

	[SerializeField]
	private GameObject pfbArPlane;
	/// <summary>
	/// Read by the GnogArAnchorManager constructor.
	/// </summary>
	public GameObject ArPlanePrefab {
		get { return pfbArPlane; }
	}

	/// <summary>Passed to GnogArAnchorManager.</summary>

	[SerializeField]
	private bool anchorOnce = false;

	// "true" if we have called "StartArSession()"
	private bool m_isStarted = false;
	public bool IsStarted {
		get { return m_isStarted; }
		private set { m_isStarted = value; }
	}

	// "true" if the device supports ARKit world tracking.
	private bool m_isArKitSupported = false;
	public bool IsArKitSupported {
		get { return m_isArKitSupported; }
		private set { m_isArKitSupported = value; }
	}

	// "true" once the AR session has been started.
	private bool m_isArKitRunning = false;
	public bool IsArKitRunning {
		get { return m_isArKitRunning; }
		set { m_isArKitRunning = value; }
	}

	// "true" if one plane is approved as our root.
	private bool m_userAnchorApproved = false;
	public bool IsUserAnchorApproved {
		get { return m_userAnchorApproved; }
		set { m_userAnchorApproved = value; }
	}

	/// <summary>
	/// Unknown is the state until the permission callback arrives.
	/// </summary>
	public enum CameraPermission
	{
		Unknown = -1,
		Denied  =  0,
		Granted =  1
	}
	private CameraPermission m_cameraPermissionGranted = CameraPermission.Unknown;
	public CameraPermission IsCameraPermissionGranted {
		get { return m_cameraPermissionGranted; }
		private set { m_cameraPermissionGranted = value; }
	}

	// our own plane anchor manager.

	private GnogArAnchorManager	m_anchorManager;
	public GnogArAnchorManager AnchorManager {
		get { return m_anchorManager; }
		private set { m_anchorManager = value; }
	}

	// AR session provided by Unity SDK.
	private UnityARSessionNativeInterface m_session;
	public UnityARSessionNativeInterface Session {
		get { return m_session; }
		private set { m_session = value; }
	}

	// if false, we have to call SetTransform() once again.
	private bool m_haveArTransform = false;
	public bool HaveArTransform {
		get { return m_haveArTransform; }
		private set { m_haveArTransform = value; }
	}

	[SerializeField]
	private float minPlaneSize = -1.0f;

	/// <summary>
	/// Layer given to colliders on plane objects.
	/// </summary>
	[SerializeField]
	private int arPlaneLayer = 10;

	// the position and quaternion of anchor object.
	private Vector3 m_arAnchorPos = Vector3.zero;
	public Vector3 ArAnchorPos {
		get { return m_arAnchorPos; }
		private set { m_arAnchorPos = value; }
	}

	private Quaternion m_arAnchorQtn = Quaternion.identity;
	public Quaternion ArAnchorQtr {
		get { return m_arAnchorQtn; }
		private set { m_arAnchorQtn = value; }
	}

	// the transform of ar camera
	// we use persist them so that consequetive camera rigs can use the same perspective as the first.
	// the localPosition of ar camera
	private Vector3 m_arCamPos = Vector3.zero;
	public Vector3 ArCamPos {
		get { return m_arCamPos; }
		private set { m_arCamPos = value; }
	}

	private Quaternion m_arCamQtn = Quaternion.identity;
	public Quaternion ArCamQtn {
		get { return m_arCamQtn; }
		private set { m_arCamQtn = value; }
	}

	// localPosition of AR camera' parent.
	private Vector3 m_arCamRootPos = Vector3.zero;
	public Vector3 ArCamRootPos {
		get { return m_arCamRootPos; }
		private set { m_arCamRootPos = value; }
	}

	private Quaternion m_arCamRootQtn = Quaternion.identity;
	public Quaternion ArCamRootQtn {
		get { return m_arCamRootQtn; }
		private set { m_arCamRootQtn = value; }
	}

	/// <summary>Starts the ar session. It has to be called before the UI appears, otherwise the user gets presented with a largely black UI when on iOS.
	/// otherwise, a black screen is shown on the "use your camera" request panel</summary>
	public void StartArSession() {
		// we don't start twice, and we don't start when editor.
		if (!IsStarted && !Application.isEditor) {

			// FinishArSession sets the manager to null, so each start after a finish gets a new
			// manager with fresh event subscriptions.
			if (null == AnchorManager) {
				AnchorManager = new GnogArAnchorManager ();
				AnchorManager.minPlaneSize = minPlaneSize;
				AnchorManager.anchorOnce = anchorOnce;
				AnchorManager.planeLayer = arPlaneLayer;
			}

			ARKitWorldTrackingSessionConfiguration config;
			config = new ARKitWorldTrackingSessionConfiguration();
			// Gravity alignment keeps the y axis up, which matches detecting only horizontal
			// planes.
			config.planeDetection = UnityARPlaneDetection.Horizontal;
			config.alignment = UnityARAlignment.UnityARAlignmentGravity;
			config.getPointCloudData = true;
			config.enableLightEstimation = false;

			UnityARSessionRunOption arOption;
			// Resetting tracking and removing anchors gives every start a new origin and no planes
			// left over from an earlier run.
			arOption = UnityARSessionRunOption.ARSessionRunOptionResetTracking | UnityARSessionRunOption.ARSessionRunOptionRemoveExistingAnchors;


			// Session is set only in Start, and only when ARKit is supported, so this needs Start
			// to have run on a supported device.
			Session.RunWithConfigAndOptions (config, arOption);

			// The answer arrives later, by method name, at OnIosCameraPermission on this object.
			iOSCameraPermission.VerifyPermission (gameObject.name, "OnIosCameraPermission");

			IsStarted = true;
			IsArKitRunning = true;
		}
	}

	public void OnIosCameraPermission(string strGranted) {
		// Only the exact string "true" counts as granted; anything else, including null, counts as
		// denied.
		bool isGranted = "true" == strGranted;

		Debug.Log ("[GNOG] iOS camera permission " + ((isGranted)? "granted" : "denied") + ".");

		IsCameraPermissionGranted = (isGranted) ? CameraPermission.Granted : CameraPermission.Denied;
	}

	/// <summary>
	/// Marks ourself as 'not yet started' and resets the anchor manager, so that we can re-enter AR
	/// with another call to "StartArSession".
	/// </summary>
	public void FinishArSession()
	{
		// In the editor, all state is left as it is.
		if (!Application.isEditor) {
			IsStarted = false;
			IsArKitRunning = false;
			IsUserAnchorApproved = false;
			// Needs AnchorManager to be set, so StartArSession must have run since the last
			// finish.
			ResetAnchorManager ();

			// we don't destroy session itself.
		}
	}

	/// <summary>
	/// This function is called in MobileArLaunchListener, whenever a plane is confirmed.
	/// Basically HaveArTransform starts as 'false' each activation, and it is set once per activation
	/// [meaning activation of this whole AR process] on first tap of a plane on a new session.
	/// IE, it's the location of the origin from where the AR camera rig needs to be set.
	/// </summary>
	public void SetTransform(Vector3 pos, Quaternion q) {
		ArAnchorPos = pos;
		ArAnchorQtr = q;
		HaveArTransform = true;
	}

	/// <summary>
	/// This function is called in GnogArCameraManager to save the position
	/// and orientation of the ar camera and its parent.
	/// </summary>
	public void SetArCamTransform(Transform t) {
		// Local values are stored, so a later rig can reproduce them under its own parent.
		ArCamPos = t.localPosition;
		ArCamQtn = t.localRotation;

		// t must have a parent, otherwise this line throws.
		ArCamRootPos = t.parent.localPosition;
		ArCamRootQtn = t.parent.localRotation;
	}

	// use this when we need reset since we can not destroy IosArMeta
	private void ResetAnchorManager() {
		ArCamRootPos = ArCamPos = ArAnchorPos = Vector3.zero;
		ArCamRootQtn = ArCamQtn = ArAnchorQtr = Quaternion.identity;

		// The flag is cleared first, then the plane objects are destroyed and the events
		// unsubscribed. After that, the reference is dropped.
		AnchorManager.RemoveAllPlanesAndStartOver();
		AnchorManager.Destroy ();
		AnchorManager = null;
	}

	/// <summary>Loads the AR level selector and unloads the current level.</summary>
	private IEnumerator DoReturnToLvlSelAr() {
		// Without a LevelMaster in the scene, the coroutine ends at once.
		LevelMaster lvl = GameObject.FindObjectOfType<LevelMaster> ();
		if (lvl) {
			// The name is taken before loading, because the single-mode load removes the level.
			string lvlName = Gnog.Utility.GameLevelToLevelName (lvl.thisLevel);

			// Single mode unloads every other scene, so the check below usually finds the level
			// already gone.
			AsyncOperation async = SceneManager.LoadSceneAsync ("levelSelect-carousel-ar", LoadSceneMode.Single);
			while (!async.isDone) {
				yield return null;
			}

			// Expects a MobileArLaunchListener in the newly loaded selector scene.
			MobileArLaunchListener arMlis = GameObject.FindObjectOfType<MobileArLaunchListener> ();
			arMlis.RestartArInLvlSel ();

			// unloads the level scene if it is still loaded
			if (SceneManager.GetSceneByName (lvlName).IsValid ()) {
				SceneManager.UnloadSceneAsync (lvlName);
			}
		}
	}

	void Awake() {
		IsArKitSupported = false;
		// Any exception while probing leaves IsArKitSupported false.
		try {
			ARKitWorldTrackingSessionConfiguration config;
			config = new ARKitWorldTrackingSessionConfiguration();
			if (config.IsSupported) {
				IsArKitSupported = true;
			} else {
				IsArKitSupported = false;
			}
		}
		catch {

		}

		// Only proceed if we're in an iOS environment for real

		if (!Gnog.Utility.IsIos()) {
			return;
		}
	}

	void Start () {
		if (IsArKitSupported)
		{
			// The session is fetched once and then reused by StartArSession.
			if (null == Session) {
				Session = UnityARSessionNativeInterface.GetARSessionNativeInterface ();
			}

			// Registers our plane prefab with the ARKit utility.
			UnityARUtility.InitializePlanePrefab(pfbArPlane);
		}
	}
}
