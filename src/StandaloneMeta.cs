/*
 * Sets up behaviour for the standalone build only. On Awake it destroys its own object unless
 * Gnog.Utility.IsStandalone() is true. It then turns on eye-gaze support when any command-line
 * argument contains "eyegaze", by adding an EyeGazeManager to a sibling object named "Devices".
 * Static LockCursor and UnlockCursor hide or show the cursor and record the choice, which
 * OnApplicationFocus reapplies when the window regains focus.
 */
using UnityEngine;

public class StandaloneMeta : MonoBehaviour {
public enum PcBuildType {
    Debug,          // Game is running the Editor.
    Demo,           // Game is running a demo build.
    Development,    // Game is running with a manual build.
    Final,          // Game is running with a final build.
    Unknown,        // Game build unknown, possibly an error?
    Gog, Oculus, Standalone, Steam, CloudSave   // Store builds, which pick the save backend.
}

    [SerializeField] GameObject pfbGogManager;
    [SerializeField] GameObject pfbEyeGazeUi;


    public PcBuildType pcBuildType = PcBuildType.Unknown;

    public bool EyeGazeEnabled { get; private set; }


    void CheckCommandLine()
    {
        var args = System.Environment.GetCommandLineArgs();
        var gazeRequested = false;
        foreach(var arg in args)
        {
            // Substring match, so arguments such as "-eyegaze" or "eyegaze=1" also count.
            if(arg.Contains("eyegaze"))
            {
                gazeRequested = true;
            }
        }

        if(gazeRequested)
        {
            SetupEyeGaze();
        }
    }

    void SetupEyeGaze()
    {
        Debug.Log("[GNOG] Command-line requests eye-gaze support.");
        // Requires this object to have a parent; EyeGazeEnabled stays false if no sibling is named
        // "Devices".
        foreach(Transform child in gameObject.transform.parent)
        {
            if( "Devices" == child.name )
            {
                child.gameObject.AddComponent<EyeGazeManager>();
                this.EyeGazeEnabled = true;
            }
        }

    }

    public GameObject GetEyeGazePrefab()
    {
        return pfbEyeGazeUi;
    }
    

    void Awake()
    {
        // Should not destroy game object if running Unity's Editor.
        if (Gnog.Utility.IsStandalone()) {
        } else {
            Destroy(this.gameObject);
            return;
        }


        this.CheckCommandLine();
    }

    /// <summary>
    /// Static, so the lock choice is shared by all instances; only LockCursor, UnlockCursor and
    /// Start change it.
    /// </summary>
    private static bool b_shouldBeLocked = true;

    public static void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        b_shouldBeLocked = true;
    }

    public static void UnlockCursor()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        b_shouldBeLocked = false;
    }

    void Start()
    {
        b_shouldBeLocked = true;
        LockCursor();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if(hasFocus)
        {
            if(b_shouldBeLocked)
                LockCursor();
           
        }

    }
}
