/*
 * Keeps one scene object per detected horizontal plane, creating, moving and deleting it as the
 * tracking session adds, updates and removes plane anchors. The constructor takes the plane prefab
 * from IosArMeta and subscribes three handlers to the session's static anchor events. Added and
 * updated anchors both go through CreateOrUpdateGameObject, which parents new objects under the
 * main camera's parent and stops changing anything once IosArMeta reports an approved anchor.
 * Destroy must be called to delete the objects and unsubscribe the handlers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.XR.iOS
{
	public class GnogArAnchorManager {
		public float minPlaneSize = -1.0f;

		public bool anchorOnce = false;

		public int planeLayer = 0;

		private GameObject m_PlanePrefab;

		/// <summary>
		/// Keyed by the anchor identifier, so repeated update events for one plane reuse a single
		/// object.
		/// </summary>
		private Dictionary<string, GameObject> mapPlaneIdToPlaneObj = new Dictionary<string, GameObject> ();

		private bool	m_hasAnchored = false;

		/// <summary>
		/// If no IosArMeta is found, m_PlanePrefab stays null: the add and update handlers then
		/// create nothing, but removals are still handled.
		/// </summary>
		public GnogArAnchorManager()
		{
			// take the plane prefab held by IosArMeta.
			IosArMeta ismSrc = GameObject.FindObjectOfType<IosArMeta> ();
			if (ismSrc) {
				m_PlanePrefab = ismSrc.ArPlanePrefab;
			}

			UnityARSessionNativeInterface.ARAnchorAddedEvent += PlaneAddedHandler;
			UnityARSessionNativeInterface.ARAnchorUpdatedEvent += PlaneUpdatedHandler;
			UnityARSessionNativeInterface.ARAnchorRemovedEvent += PlaneRemovedHandler;
		}

		// "true" if there is at least one anchor registered.
		public bool HasAnchored {
			get { return m_hasAnchored; }
			set { m_hasAnchored = value; }
		}

		// to get the m_planePrefab's center position in world coordinate from "ARPlaneAnchorGameObject".

		private Vector3 GetArPlaneCentre(ARPlaneAnchorGameObject anchorObj) {
			// Adds the anchor's centre offset, with z negated, without rotating it; e.g. position
			// (1,0,1) and centre (0.1,0,0.2) give (1.1,0,0.8).
			return anchorObj.gameObject.transform.position + new Vector3(
				anchorObj.planeAnchor.center.x, 
				anchorObj.planeAnchor.center.y, 
				-anchorObj.planeAnchor.center.z);
		}

		// to get the world position of a ARPlaneAnchor.

		private Vector3 GetWorldPosition(ARPlaneAnchor arPlaneAnchor) {
			return UnityARMatrixOps.GetPosition (arPlaneAnchor.transform) + new Vector3 (arPlaneAnchor.center.x, arPlaneAnchor.center.y, -arPlaneAnchor.center.z);
		}

		// convert ARPlaneAnchor to UnityARInterface.BoundedPlane.

		private UnityARInterface.BoundedPlane GetBoundedPlane(ARPlaneAnchor arPlaneAnchor) {
			// Only the x and z extents are kept, since planes are horizontal; extent (0.5,0,0.8)
			// becomes (0.5,0.8).
			UnityARInterface.BoundedPlane retPlane = new UnityARInterface.BoundedPlane {
				id = arPlaneAnchor.identifier,
				center = GetWorldPosition (arPlaneAnchor),
				rotation = UnityARMatrixOps.GetRotation (arPlaneAnchor.transform),
				extents = new Vector2 (arPlaneAnchor.extent.x, arPlaneAnchor.extent.z)
			};

			return retPlane;
		}

		// delete all game objects, and clear the mapping for later.

		private void DestroyStuff() {
			// The dictionary is not changed inside the loop, and it is cleared only after every
			// object has been queued for destruction.
			foreach (KeyValuePair<string, GameObject> kvp in mapPlaneIdToPlaneObj) {
				GameObject.Destroy (kvp.Value);
			}

			mapPlaneIdToPlaneObj.Clear ();
		}

		// turn all the MeshRenderers invisible.

		public void HideAllVisiblePlanes() {
			// Only renderers are turned off, so the colliders on planeLayer stay active.
			foreach (KeyValuePair<string, GameObject> kvp in mapPlaneIdToPlaneObj) {
				GameObject idxGameObj = kvp.Value;
				foreach (MeshRenderer idxMesh in idxGameObj.GetComponentsInChildren<MeshRenderer>()) {
					idxMesh.enabled = false;
				}
			}
		}

		protected virtual void CreateOrUpdateGameObject(UnityARInterface.BoundedPlane plane) {
			// Once an anchor is approved, existing planes stay frozen in place and no new ones
			// appear. Removals still happen through PlaneRemovedHandler.
			if (IosArMeta.Instance.IsUserAnchorApproved) {
				return;
			}
			
			GameObject pfbPlane;
			// When the id is already present, the existing object is reused and only its transform
			// is updated below.
			if (mapPlaneIdToPlaneObj.TryGetValue (plane.id, out pfbPlane)) {
			} else {
				// obtain the parent object of AR camera, we'll anchor the object to that node.
				Transform arCamRootTrans = Camera.main.transform.parent;

				// Being a child of the camera rig, the plane shares the rig's scale and offset,
				// and its local pose below is in rig space. If the camera has no parent, the
				// object is created at the scene root.
				pfbPlane = GameObject.Instantiate (m_PlanePrefab, arCamRootTrans);

				// From here on seems we may also need to update the layer of its child object.
				foreach (Collider idxCollider in pfbPlane.GetComponentsInChildren<Collider> ()) {
					// Only objects that carry a collider get the layer.
					idxCollider.gameObject.layer = planeLayer;
				}

				mapPlaneIdToPlaneObj.Add (plane.id, pfbPlane);
			}

			HasAnchored = true;

			if ((null != pfbPlane) && (null != pfbPlane.transform)) {
				pfbPlane.transform.localPosition = plane.center;
				pfbPlane.transform.localRotation = plane.rotation;
				// The prefab's own size is multiplied by the extents; extents (0.5,0.8) give scale
				// (0.5,1,0.8).
				pfbPlane.transform.localScale = new Vector3 (plane.extents.x, 1, plane.extents.y);
			}
		}

		// use this when we want a reset

		public void RemoveAllPlanesAndStartOver() {
			// Clears only the flag. The plane objects and event subscriptions remain until
			// Destroy.
			HasAnchored = false;
		}

		// handler of ARAnchorAddedEvent
		// for unknown reason, the "anchorObj.gameObject" has always returned null
		// therefore we do the calculation ourself.

		protected virtual void PlaneAddedHandler(ARPlaneAnchor arPlaneAnchor) {
			UnityARInterface.BoundedPlane ubp = GetBoundedPlane (arPlaneAnchor);
			if (m_PlanePrefab) {
				CreateOrUpdateGameObject (ubp);
			}
		}

		// handler of ARAnchorUpdatedEvent

		protected virtual void PlaneUpdatedHandler(ARPlaneAnchor arPlaneAnchor) {
			UnityARInterface.BoundedPlane ubp = GetBoundedPlane (arPlaneAnchor);
			if (m_PlanePrefab) {
				CreateOrUpdateGameObject (ubp);
			}
		}

		// handler of ARAnchorRemovedEvent

		protected virtual void PlaneRemovedHandler(ARPlaneAnchor arPlaneAnchor) {
			// The full plane is built only to read its id; unknown ids are ignored.
			UnityARInterface.BoundedPlane ubp = GetBoundedPlane (arPlaneAnchor);
			GameObject go;
			if (mapPlaneIdToPlaneObj.TryGetValue (ubp.id, out go)) {
				GameObject.Destroy (go);
				mapPlaneIdToPlaneObj.Remove (ubp.id);
			}
		}

		/// <summary>
		/// Unsubscribing is required because the events are static and would otherwise keep calling
		/// this instance.
		/// </summary>
		public void Destroy() {
			DestroyStuff ();

			UnityARSessionNativeInterface.ARAnchorAddedEvent -= PlaneAddedHandler;
			UnityARSessionNativeInterface.ARAnchorUpdatedEvent -= PlaneUpdatedHandler;
			UnityARSessionNativeInterface.ARAnchorRemovedEvent -= PlaneRemovedHandler;
		}
	}
}
