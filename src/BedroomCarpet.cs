/*
 * Tracks whether the carpet is raised from carpetInterpolator's value and swaps which colliders
 * are active to match. Grab and release arrive as widget messages and only set a flag. Each frame,
 * Update first checks the raise and lower thresholds, then lets a grabbed, lowered carpet ease the
 * lamp to a whole-number position when the left stick is pushed up. spunLamp allows that only once
 * per lowering.
 */
using UnityEngine;

public class BedroomCarpet : MonoBehaviour
{
    [SerializeField] GameObject affordanceObject;
	[SerializeField] Interpolator carpetInterpolator;
	[SerializeField] Collider raisedCollider, lowerdCollider, lampCollider;
	[SerializeField] Interpolator lampInterpolator;

    bool grabbed, raised, spunLamp;

    void MsgGrabbedWidget(GameObject obj)
    {
        if(obj == affordanceObject)
            Grab();
    }
    void MsgReleasedWidget()
    {
        if(grabbed)
            Release();
    }

    void Grab()
    {
        grabbed = true;
    }
    void Release()
    {
        grabbed = false;
    }

    void Raise()
    {
        raised = true;
        // While raised, only raisedCollider is active, so both the lowered-state collider and the
        // lamp collider are switched off.
        raisedCollider.enabled = true;
        lowerdCollider.enabled = false;
        lampCollider.enabled = false;
    }
    void Lower()
    {
        raised = false;
        raisedCollider.enabled = false;
        lowerdCollider.enabled = true;
        lampCollider.enabled = true;

        // Clearing spunLamp lets the lamp be returned to start again on the next grab after each
        // lowering.
        spunLamp = false;
    }
    void ReturnLampToStart()
    {
        spunLamp = true;

        float realValue = lampInterpolator.Value;

        // The fractional part picks the direction to round: 2.7 gives 0.7 and goes to 3, while 2.3
        // and exactly 2.5 both go to 2.
        if((realValue - (int)realValue) > 0.5f)
        {
            lampInterpolator.GoTo(new SmoothingData(Mathf.Ceil(realValue), 0.1f), Smoothing.LowPass);
        }
        else
        {
            lampInterpolator.GoTo(new SmoothingData(Mathf.Floor(realValue), 0.1f), Smoothing.LowPass);
        }
    }

    void Start ()
	{
        // The carpet begins lowered, so only the lowered-state and lamp colliders stay active at
        // start.
        raisedCollider.enabled = false;
	}
	
	void Update ()
	{
        // Raising needs a value above 0.9 and lowering needs one below 0.1, so values in between
        // never toggle the state back and forth.
        if(!raised && carpetInterpolator.Value > 0.9f)
        {
            Raise();
        }
        else if(raised && carpetInterpolator.Value < 0.1f)
        {
            Lower();
        }

        if(!raised && grabbed && !spunLamp && InControl.InputManager.ActiveDevice.LeftStickY > 0.25f)
        {
            ReturnLampToStart();
        }
	}
}
