/*
 * Gates a switch button: activation enables its VerticalSwitchAnimator and fades both button
 * surfaces to their on colours, and deactivation reverses this. Each frame the switch
 * interpolator's value is watched. Reaching 1 sends MsgOpenTrap to the input pipe object, and
 * returning to 0 sends MsgCloseTrap, each once per crossing.
 */
using UnityEngine;
using System;

public class SubButtonController : MonoBehaviour
{
    [Serializable]
    public class ButtonColour
    {
        public GameObject buttonSurface;
        public Color onColour;
        public Color offColour;
    }

    [SerializeField]
    float clrLerp=0.1f;
    [SerializeField]
    GameObject affordanceObj;
    [SerializeField]
    Interpolator interpolator;
    VerticalSwitchAnimator vertAnimator;
    [SerializeField]
    Interpolator colourInterpolator;

    [SerializeField]
    ButtonColour sideButton, frntButton;
    Color[] clrOff;

    [SerializeField]
    GameObject inputPipeObj;

    bool unlocked;
    /// <summary>
    /// Set when the switch reaches 1, so each trap message fires once per crossing rather than
    /// every frame. Values between 0 and 1 change nothing.
    /// </summary>
    bool lockedFinalPosition;

    void MsgActivate()
    {
        vertAnimator.enabled = unlocked = true;
        colourInterpolator.GoTo(new SmoothingData (1f,clrLerp),Smoothing.LowPass);
    }

    void MsgDeactivate()
    {
        vertAnimator.enabled = unlocked = false;
        colourInterpolator.GoTo(new SmoothingData (0f,clrLerp),Smoothing.LowPass);
    }

    void MsgGrabbedWidget(GameObject obj)
    {

        if (obj == affordanceObj)
        {
            if (!unlocked)
            {

                // Grabbing while locked only logs a message.
                print("NO FISH MONSIGNEUR " + Time.time);
            }
        }
    }

    void MsgReleasedWidget()
    {



    }

    void Start()
    {
        vertAnimator = gameObject.GetComponent<VerticalSwitchAnimator>();

        vertAnimator.enabled = false;

        // The off colours are read from the materials at start, replacing any set in the
        // inspector.
        sideButton.offColour = sideButton.buttonSurface.GetComponent<Renderer>().material.color;
        frntButton.offColour = frntButton.buttonSurface.GetComponent<Renderer>().material.color;
    }

    void Update()
    {
        if (lockedFinalPosition)
        {
            if (Mathf.Approximately(0f, interpolator.Value))
            {
                lockedFinalPosition = false;
                // Sent with the default option, which requires a receiver for the message on
                // inputPipeObj.
                inputPipeObj.SendMessage("MsgCloseTrap");
            }
        }
        else
        {
            if (Mathf.Approximately(1f, interpolator.Value))
            {
                lockedFinalPosition = true;
                inputPipeObj.SendMessage("MsgOpenTrap");
            }
        }

        // Colours are rewritten only while the colour interpolator is moving.
        if (colourInterpolator.Interpolating)
        {
            sideButton.buttonSurface.GetComponent<Renderer>().material.color = Color.Lerp(sideButton.offColour, sideButton.onColour, colourInterpolator.Value);
            frntButton.buttonSurface.GetComponent<Renderer>().material.color = Color.Lerp(frntButton.offColour, frntButton.onColour, colourInterpolator.Value);
        }

    }



}
