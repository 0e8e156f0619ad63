/*
 * Drives a result interpolator toward 1 while at least one listed interpolator sits within its
 * threshold of its target, and toward 0 when none do. Update compares the check with
 * hasSwitchedOn, so the switch and its sound message fire only on a change. A non-negative
 * timeBeforeReturn adds a timer that forces a switch off once that many seconds have passed since
 * switching on. Awake makes sure a result interpolator exists before Start zeroes it.
 */
using System;
using UnityEngine;


public class FireInterpolatorOnSomeInterpolators : MonoBehaviour
{
    public InterpolatorSetting[] interpolators;
    

    public Interpolator resultInterpolator;

    [SerializeField]
    private float onLerp = 1.0f;

    [SerializeField]
    private float offLerp = 1.0f;


    /// <summary>
    /// A negative value disables the return timer; zero or more arms it each time SwitchOn runs.
    /// </summary>
    [SerializeField]
    private float timeBeforeReturn = -1f;


    [SerializeField]
    private string onAudioTag = "and switch on";

    [SerializeField]
    private string offAudioTag = "and switch off";


    [SerializeField]
    private bool destroyWhenActivated = false;


    bool hasSwitchedOn = false;

    bool checkForReturn = false;
    float releaseTime = -1f;


    [Serializable]
    public class InterpolatorSetting
    {
        public Interpolator interpolator;

        public float targetValue;
        public float targetThresh = 0.1f;
    }

    bool CheckInterpolators()
    { 
        bool rv = false;
        
        foreach( InterpolatorSetting iSetting in interpolators )
        {
            // Entries with no interpolator assigned are skipped and count as not matching.
            if (iSetting.interpolator)
            {
                // The results are OR-ed, so one match is enough. For example, target 1, thresh 0.1
                // and value 0.95 give a distance of 0.05, which sets rv.
                rv |= (iSetting.targetThresh > Mathf.Abs(iSetting.interpolator.Value - iSetting.targetValue));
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

        if (timeBeforeReturn >= 0f)
        {
            checkForReturn = true;
            releaseTime = Time.time;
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
    }

    void Update()
    {
        bool doneYet = CheckInterpolators();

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

        if (checkForReturn)
        {
            // With timeBeforeReturn 2, switching on at 10 s switches off on the first frame after
            // 12 s. If an interpolator is still in range, the next Update switches on again and
            // restarts the timer.
            if (Time.time - releaseTime > timeBeforeReturn)
            {
                checkForReturn = false;
                SwitchOff();
            }
        }

    }
}
