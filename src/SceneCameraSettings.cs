/*
 * Holds camera values for each scene and applies them to a camera on request, falling back to
 * Camera.main when none is assigned. On Awake it also narrows the view on 4:3 screens by setting
 * the LevelMaster's camera to fov_4_3.
 */
using UnityEngine;

public class SceneCameraSettings : MonoBehaviour {
    
    // Camera settings for each scene.
    
    [SerializeField] float fov;  // Y-field of view.
    public Rect rect;
    public StereoTargetEyeMask stereoTargetEye;
    public Camera cam;
    [SerializeField] float fov_4_3 = 34.0f;  // FOV to use when viewing the game at a 4:3 image ratio, default 34f.

    public void ResetCameraSettings()
    {
        print("Resetting camera settings");

        if( null == cam )
        {
            cam = Camera.main;
        }

        cam.fieldOfView = fov;
        cam.rect = rect;
        cam.stereoTargetEye = stereoTargetEye;
    }

    /// <summary>
    /// Reads cam directly, so cam must already be assigned, for example by an earlier
    /// ResetCameraSettings call.
    /// </summary>
    public void PrintCurrentCameraSettings()
    {
        print("FOV: " + cam.fieldOfView);
        print("Rect: " + cam.rect);
        print("Path: " + cam.renderingPath);
        print("Actual path: " + cam.actualRenderingPath);
        print("Target tex: " + cam.targetTexture);
        print("Target eye: " + cam.stereoTargetEye);
    }

    void CheckCameraRatio()
    {
        LevelMaster lm;
        lm = GetComponent<LevelMaster>();
        if( null != lm )
        {
            Camera c = lm.levelCamera;
            // The 1.0f forces float division. A 1024x768 screen gives 1.333, a difference of 0, so
            // it matches; 1280x720 gives 1.778 and keeps its FOV.
            if( 0.01f > Mathf.Abs( (1.0f * Screen.width / Screen.height) - (4.0f / 3.0f) ) )
            {
                // 4:3 ratio, update FOV so game isn't wider as a result
                c.fieldOfView = fov_4_3;
            }
        }
    }

    void Awake()
    {
        CheckCameraRatio();
    }
}
