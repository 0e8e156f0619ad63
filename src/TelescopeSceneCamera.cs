/*
 * Slides a telescope view camera in the horizontal plane while it is the active screen and the
 * trackball is grabbed. Each frame it adds the scaled x and z interpolator values to running
 * totals, clamped to ±xmax and ±zmax. It then places itself at its starting position plus those
 * totals along its flattened right and forward directions. Activate and Deactivate switch both
 * movement and the Camera on or off.
 */
using UnityEngine;

public class TelescopeSceneCamera : MonoBehaviour
{
    bool onScreen;
    Camera myCam;
    TelescopeTrackball trackball;
    [SerializeField] Interpolator xinterpolator;
    [SerializeField] Interpolator zinterpolator;
    [SerializeField] float xmax = 5.0f;
    [SerializeField] float xmult = 1.0f;
    [SerializeField] float zmax = 5.0f;
    [SerializeField] float zmult = 1.0f;
    Vector3 basePos;
    Vector3 myForward;
    Vector3 myRight;
    float totalForward;
    float totalRight;

    public void Activate()
    {
        onScreen = true;
        myCam.enabled = true;
    }
    public void Deactivate()
    {
        onScreen = false;
        myCam.enabled = false;
    }
    // Use this for initialization
    void Start()
    {
        basePos = transform.position;
        myCam = gameObject.GetComponent<Camera>();
        trackball = FindObjectOfType<TelescopeTrackball>();
        if (null == trackball)
        {
            // With no trackball the component removes itself and skips the rest of its setup.
            Destroy(this);
            return;
        }
		myForward = transform.forward;
		// Zeroing y keeps the movement level even when the camera is pitched.
		myForward.y = 0;
		myForward.Normalize();
		myRight = transform.right;
		myRight.y = 0;
		myRight.Normalize();
    }

    // Update is called once per frame
    void Update()
    {
        if (onScreen && trackball.IsGrabbed())
        {
            float xdelta = xinterpolator.Value * xmult;
			float zdelta = zinterpolator.Value * zmult;
			totalForward = Mathf.Clamp(totalForward + zdelta, -zmax, zmax);
			totalRight = Mathf.Clamp(totalRight + xdelta, -xmax, xmax);
            transform.position = basePos + myForward * totalForward + myRight * totalRight;
        }
    }
}
