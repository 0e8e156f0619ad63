/*
 * Watches a set of animation frames and drives a result interpolator toward 1 while every frame's
 * interpolator sits within its threshold of its target, and back toward 0 as soon as any one
 * drifts out. Awake makes sure a result interpolator exists. Start then zeroes it and has each
 * frame compute its values. Update compares the check with hasSwitchedOn, so the switch and its
 * sound message fire only when the state changes, not on every frame.
 */
using UnityEngine;


public class FireInterpolatorOnAnimationFrames : MonoBehaviour
{
    public InterpolatedAnimationFrame[] animationFrames;

    public Interpolator resultInterpolator;

    public float onLerp = 0.1f;
    public float offLerp = 0.1f;

    public string onAudioTag = "and switch on";
    public string offAudioTag = "and switch off";

    public bool destroyWhenActivated = false;

    /// <summary>
    /// Remembers the last state sent, so Update can act only on a change.
    /// </summary>
    bool hasSwitchedOn = false;


    bool CheckAllAnimations()
    {
        bool rv = true;

        foreach (var frame in animationFrames)
        {
            // A frame passes while its distance is at most its threshold. For example, threshold
            // 0.1, value 0.85 and target 1 give a distance of 0.15, which fails and ends the check
            // at once.
            if (frame.TargetThreshold < Mathf.Abs(frame.interpolator.Value - frame.TargetValue))
            {
                return false;
            }
        }


        return rv;
    }

    void SwitchOff()
    {
        hasSwitchedOn = false;

        resultInterpolator.GoTo(new SmoothingData(0.0f, offLerp), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
    }

    void SwitchOn()
    {
        hasSwitchedOn = true;

        resultInterpolator.GoTo(new SmoothingData(1.0f, onLerp), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);

        if (destroyWhenActivated)
        {
            Destroy(this);
        }
    }

    void Awake()
    {
        if (null == resultInterpolator)
        {
            resultInterpolator = gameObject.AddComponent<Interpolator>();
            resultInterpolator.description = "All animations fired";
        }
    }

    void Start()
    {
        resultInterpolator.Value = 0.0f;
        resultInterpolator.GoTo(new SmoothingData(0.0f, 1.0f), Smoothing.LowPass);

        foreach (var frame in animationFrames)
        {
            frame.CalculateValues();
        }
    }
    
    void Update()
    {
        bool doneYet = CheckAllAnimations();

        if (hasSwitchedOn)
        {
            if (!doneYet)
            {
                SwitchOff();
            }
        }
        else
        {
            if (doneYet)
            {
                SwitchOn();
            }
        }
    }
}
