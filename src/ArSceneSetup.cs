/*
 * Marks an AR scene's set-up: m_arSceneRecentrePoint is the point the AR camera rig recentres the
 * scene on (GnogArCameraManager takes it as its SceneRoot); it defaults to this object.
 */
using UnityEngine;

public class ArSceneSetup : MonoBehaviour
{
    public Transform m_arSceneRecentrePoint;

    private void Awake()
    {
        if (null == m_arSceneRecentrePoint)
        {
            m_arSceneRecentrePoint = transform;
        }
    }
}
