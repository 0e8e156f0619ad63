/*
 * Cycles the telescope screen with the arrow keys through a no-signal state (-1) and camera
 * indices 0 to 2. SetTelescopeScreen shows tvBadMaterial at -1. Otherwise it shows tvGoodMaterial,
 * activates only the scene camera whose index matches, and deactivates the rest.
 */
using UnityEngine;

public class TelescopeMaster : MonoBehaviour
{
    [SerializeField] Renderer telescopeScreenRenderer;
    [SerializeField] TelescopeSceneCamera[] sceneCameras;
    [SerializeField] Material tvGoodMaterial;
    [SerializeField] Material tvBadMaterial;
    public int cameraState = -1;

    void IncrementCamera()
    {
        ++cameraState;
        // Up cycles -1, 0, 1, 2, then back to -1; the limit of 3 is fixed and does not depend on
        // the length of sceneCameras.
        if (3 <= cameraState)
        {
            cameraState = -1;
        }
        SetTelescopeScreen();
    }

    void DecrementCamera()
    {
        --cameraState;
        // Down from -1 wraps to 2.
        if (-1 > cameraState)
        {
            cameraState = 2;
        }
        SetTelescopeScreen();
    }

    void SetTelescopeScreen()
    {
        if (cameraState == -1)
        {
            // At -1 the scene cameras keep whatever enabled state they already had.
            telescopeScreenRenderer.material = tvBadMaterial;
        }
        else
        {
            telescopeScreenRenderer.material = tvGoodMaterial;
            for (int i = 0; i < sceneCameras.Length; i++)
            {
                if (i == cameraState)
                {
                    sceneCameras[i].Activate();
                }
                else
                {
                    sceneCameras[i].Deactivate();
                }
            }
        }    
    }

    // Use this for initialization
    void Start()
    {
        SetTelescopeScreen();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            IncrementCamera();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            DecrementCamera();
        }
    }
}
