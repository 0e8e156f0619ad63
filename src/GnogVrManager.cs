/*
 * Prepares the VR setup for the running platform and provides a fade-out, recenter, fade-in
 * "blink" for resetting the player's view. Awake picks a per-platform startup coroutine, and those
 * startups destroy the sibling VR manager components that the platform does not use. BlinkReset
 * adds a CameraFade to every camera and ramps its alpha up over blinkTimeHalf. It then recenters
 * tracking with the platform's API while the screen is black, ramps alpha back down and removes
 * the fades.
 */
using System.Collections;
using InControl;
using UnityEngine;
using UnityEngine.XR;


public class GnogVrManager : MonoBehaviour
{
    [SerializeField]
    GameObject pfbOvrManager;

    public GameObject pfbPsvrController;
    public GameObject pfbVrWand;

    public bool allowDismountVr;

    /// <summary>
    /// Length of each half of the blink, in seconds; a full BlinkReset takes about twice this.
    /// </summary>
    [SerializeField]
    float blinkTimeHalf = 0.5f;

    public bool doVrCursorOffset = false;

    public string strPsvrControllerPfbPath = "Assets/Prefabs/VR/VrPsvrController.prefab";
    public string strVrWandPfbPath = "Assets/Prefabs/VR/VrOculusGoWand.prefab";
    public string strVrTactileWandPfbPath = "Assets/Prefabs/VR/VrTactileController.prefab";

    IEnumerator AndroidStartup()
    {
        Destroy(GetComponent<VrManagerPsvr>());

        //if this is not running on the Oculus Go then 
        //destroy the mobile VR manager; the Go keeps it
        //so that its VrWand can be managed.
        AndroidMeta meta = FindObjectOfType<AndroidMeta>();
        // Defaults to Quest: without an AndroidMeta, or when it is not a Go build, the mobile
        // manager is destroyed.
        bool isQuest = true;
        if (meta && meta.isOculusGoBuild)
        {
            isQuest = false;
        }

        if (isQuest)
        {
            Destroy(GetComponent<VrManagerMobile>());
        }
        yield break;
    }

    IEnumerator IosStartup()
    {
        yield break;
    }

    IEnumerator PlaystationStartup()
    {
        yield break;
    }

    IEnumerator StandaloneStartup()
    {
        Destroy(GetComponent<VrManagerMobile>());
        Destroy(GetComponent<VrManagerPsvr>());
        yield break;
    }
    public void BlinkReset()
    {
        StartCoroutine(DoBlinkReset());
    }

    public void InstantiateOvrManager()
    {
        GameObject go = GameObject.Instantiate<GameObject>(pfbOvrManager);
        go.transform.SetParent(transform);
    }
    IEnumerator DoBlinkReset()
    {
        // Only cameras present when the blink starts get a fade, and each one starts fully
        // transparent.
        Camera[] allCams = FindObjectsOfType<Camera>();
        int numCams = allCams.Length;
        CameraFade[] allFade = new CameraFade[numCams];
        for (int i = 0; i < numCams; i++)
        {
            allFade[i] = allCams[i].gameObject.AddComponent<CameraFade>();
            allFade[i].colour = new Color(0, 0, 0, 0);
        }
        float startTime = Time.time;
        float elapsed = 0f;
        float along = 0f;

        while ((Time.time - startTime) < blinkTimeHalf)
        {
            elapsed = Time.time - startTime;
            // Fraction of the half elapsed: with the default 0.5 s, 0.25 s in gives alpha 0.5.
            along = elapsed / blinkTimeHalf;
            for (int i = 0; i < numCams; i++)
            {
                allFade[i].colour.a = along;
            }
            yield return null;
        }

        for (int i = 0; i < numCams; i++)
        {
            // The loop exits before alpha reaches exactly 1, so alpha is forced fully opaque
            // before recentering.
            allFade[i].colour.a = 1.0f;
        }

        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                OVRManager.display.RecenterPose();
                break;
            case PlatformType.PlayStation:
                InputTracking.Recenter();
                break;
            case PlatformType.Standalone:
                StandaloneRecenter(); 
                break;
        }

        // Timing restarts so the fade-in lasts a full half after the recenter call.
        elapsed = 0f;
        along = 0f;
        startTime = Time.time;
        while ((Time.time - startTime) < blinkTimeHalf)
        {
            elapsed = Time.time - startTime;
            along = elapsed / blinkTimeHalf;
            for (int i = 0; i < numCams; i++)
            {
                (allFade[i]).colour.a = 1.0f - along;
            }
            yield return null;
        }
        
        for (int i = 0; i < numCams; i++)
        {
            // The fades were added only for the blink, so they are removed once alpha is back near
            // zero.
            Destroy(allFade[i]);
        }
    }

    void StandaloneRecenter()
    {
        // With no standalone manager on this object nothing is recentered, though the blink still
        // runs.
        VrManagerStandalone vrBits = GetComponent<VrManagerStandalone>();
        
        if (vrBits)
        {
            switch (vrBits.HmdType)
            {
                case StandaloneHmdType.Oculus:
                    OVRManager.display.RecenterPose();
                    break;
                case StandaloneHmdType.OpenVr:
                    XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
                    InputTracking.Recenter();
                    break;
            }
        }
    }

    void Awake()
    {

        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                if (Gnog.Utility.IsAndroid())
                {
                    StartCoroutine(AndroidStartup());
                }
                else
                {
                    StartCoroutine(IosStartup());
                }
                break;

            case PlatformType.PlayStation:
                StartCoroutine(PlaystationStartup());
                break;

            case PlatformType.Standalone:
                StartCoroutine(StandaloneStartup());
                break;
        }

    }
}
