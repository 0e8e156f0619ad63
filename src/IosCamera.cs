/*
 * Holds a local camera position for iOS, defaulting to 0.3 units back on z.
 */
using UnityEngine;

public class IOSCamera : MonoBehaviour
{
    public Vector3 localPositionForIOS = new Vector3(0f, 0f, -0.3f);
}

public static class iOSCameraPermission
{
    public static void VerifyPermission(string gameObjectName, string callbackName)
    {
    }
}
