/*
 * Turns a sideways swipe on a Vive wand's trackpad into a flip request for the wand's
 * TactileVrControls. SetHand picks the trackpad axis of that hand (the same input names
 * TactileVrControls reads, with the -WMR variants when the headset may be a WMR one). A swipe is a
 * touch that travels swipeDistance along the pad's x within swipeTime.
 */
using UnityEngine;

public class ViveSwipeDetector : MonoBehaviour
{
    public float swipeDistance = 0.8f;
    public float swipeTime = 0.3f;

    string strThumbX;
    bool touching;
    bool swiped;
    float startX;
    float startTime;

    public void SetHand(VrHand hand)
    {
        VrManagerStandalone vrManager = FindObjectOfType<VrManagerStandalone>();
        string suffix = (vrManager && vrManager.PossiblyWMR) ? "-WMR" : "";
        strThumbX = (VrHand.Left == hand ? "GnogVrThumbpadLX" : "GnogVrThumbpadRX") + suffix;
        touching = false;
    }

    void Update()
    {
        if (null == strThumbX)
        {
            return;
        }

        // The pad reads exactly 0 when nothing touches it.
        float x = Input.GetAxis(strThumbX);
        if (0f == x)
        {
            touching = false;
            return;
        }
        if (!touching)
        {
            touching = true;
            swiped = false;
            startX = x;
            startTime = Time.time;
            return;
        }
        if (swiped || Time.time - startTime > swipeTime)
        {
            return;
        }
        float travel = x - startX;
        if (swipeDistance <= Mathf.Abs(travel))
        {
            swiped = true;
            TactileVrControls tactile = GetComponent<TactileVrControls>();
            if (tactile)
            {
                tactile.SetFlipDirection(0f > travel ? VrHand.Left : VrHand.Right);
            }
        }
    }
}
