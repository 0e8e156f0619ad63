/*
 * Controls a front wheel that can spin only while the eyes are ready and the buoy reports it is in
 * position. While both hold, the SimpleWheel component is enabled and wheelInterpolator's value is
 * followed. A haptic tick plays each time the value crosses a multiple of vibeAngle, and passing
 * completeThreshold in either direction finishes the wheel. Finishing drives the interpolator to
 * totalSpins, switches to the automatic spin clip and audio, removes the widget event hooks and
 * destroys the listed components. Releasing before then rewinds the wheel.
 */
using UnityEngine;
using Gnog;

public class SubFrontWheel : MonoBehaviour
{

    public Animation wheelAnimComp;
    public AnimationClip wheelLockedClip, wheelUnlockClip, wheelSpinClip;
    SubBuoy subBuoy;

    [SerializeField]
    Interpolator wheelInterpolator, lockInterpolator, audioInterpolator;

    public Component[] destroyedAfterComplete;

    public AudioClip sndUnlock, sndLock, sndDoneSpinning;

    public AudioClip sndSpinningWheelAuto;

    [SerializeField] 
    VibrationType vibeTick;

    public string denyAudioTag;

    public float completeThreshold=0.95f;

    AudioSource srcAudio, srcSfx;
    Widget widget;
    SimpleWheel wheel;

    bool grabbed;

    [SerializeField]
    bool eyesReady, buoyInPlace;

    bool finished;

    float prevAngle;


    [SerializeField]
    float totalSpins = 2.5f;

    [SerializeField]
    float wheelRewindLerp = 0.1f;

    [SerializeField]
    float audioLerp = 0.1f;

    [SerializeField]
    float audioMult = 1f;

    [SerializeField]
    float vibeAngle = 0.2f;

    bool locked = true;

    [SerializeField]
    bool checkBuoyPosition = true;

    void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == widget.colliderObject)
        {
            // Grabbing checks only the eyes flag; the buoy condition is applied through locking in
            // Update.
            if (eyesReady)
            {
                grabbed = true;
                srcAudio.Play();
            }
            else
            {
                DenyWheel();
                return;
            }




        }
    }

    void MsgReleasedWidget()
    {
        if (grabbed)
        {
            grabbed = false;
            audioInterpolator.GoTo(new SmoothingData(0f, 0.1f), Smoothing.LowPass);
            if (!finished)
            {
                // An unfinished spin is steered back toward 0 at wheelRewindLerp.
                wheelInterpolator.GoTo(new SmoothingData(0f, wheelRewindLerp), Smoothing.LowPass);

            }


        }
    }

    void DenyWheel()
    {

        gameObject.SendMessage("MsgPlayOneSound", denyAudioTag, SendMessageOptions.DontRequireReceiver);
		wheelAnimComp.Blend (wheelLockedClip.name, 1f, 0.01f);
    }

    void UnlockWheel()
    {
        locked = false;
        wheel.enabled = true;
        lockInterpolator.GoTo(new SmoothingData(1f, 0.05f), Smoothing.LowPass);
        srcSfx.PlayOneShot(sndUnlock);
    }

    void LockWheel()
    {
        locked = true;
        wheel.enabled = false;

        lockInterpolator.GoTo(new SmoothingData(0f, 0.05f), Smoothing.LowPass);
    }

    public void EyesAreReady()
    {
        eyesReady = true;
    }

    void DoneEnoughSpin()
    {
        finished = true;
        srcSfx.PlayOneShot(sndDoneSpinning);
        wheel.enabled = false;

        // With strength 1, LowPass yields totalSpins in a single step.
        wheelInterpolator.GoTo(new SmoothingData(totalSpins, 1f), Smoothing.LowPass);

        wheelAnimComp.Blend(wheelSpinClip.name, 1f, 0f);

        srcAudio.clip = sndSpinningWheelAuto;
        srcAudio.Play();
        
        // Unregisters the hover, unhover, grabbed and released widget events for this object once
        // the wheel is finished.
        Utility.RemoveSendMessageComponent(gameObject, Events.EvtHoverWidget);
        Utility.RemoveSendMessageComponent(gameObject, Events.EvtUnhoverWidget);
        Utility.RemoveSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Utility.RemoveSendMessageComponent(gameObject, Events.EvtReleasedWidget);

        foreach (var component in destroyedAfterComplete)
        {
            // Null entries are skipped, including components already destroyed.
            if (null != component)
            {
                print("Destroying " + component.GetType() + " on " + component.gameObject.name);
                Destroy(component);
            }

        }
    }

    void Start()
    {
        widget = Utility.GetComponentOnSelf<Widget>(this, true);
        Utility.ConnectWidgetToIca(widget, lockInterpolator, wheelUnlockClip);
        srcAudio = gameObject.GetComponent<AudioSource>();

        wheel = gameObject.GetComponent<SimpleWheel>();

        wheel.enabled = false;

        subBuoy = FindObjectOfType<SubBuoy>();
        srcSfx = GameObject.Find("2D SFX").GetComponent<AudioSource>();




    }

    void Update()
    {
        // With checkBuoyPosition off, buoyInPlace keeps its inspector value.
        if (checkBuoyPosition)
        {
            buoyInPlace = subBuoy.InPosition();
        }




        // Lock state is re-evaluated every frame, so moving the buoy off target locks a wheel that
        // was already unlocked.
        if (locked)
        {
            if (eyesReady && buoyInPlace)
            {
                UnlockWheel();
            }
        }
        else
        {

            if (!eyesReady || !buoyInPlace)
            {
                LockWheel();
            }

            if (!finished)
            {
                // Truncating to int gives the vibeAngle band. With vibeAngle 0.2, going from 0.39
                // to 0.41 changes band 1 to 2 and plays a tick. Truncation toward zero makes the
                // band around 0 span -0.2 to 0.2.
                float prevIntVal = (int)(prevAngle / vibeAngle);
                float currentIntVal = (int)(wheelInterpolator.Value / vibeAngle);
                if (prevIntVal != currentIntVal)
                {
        		    Vibration.Instance.PlayVibrationType(vibeTick, false);
                }
            }
        }

        if (finished)
        {
            // Keeps the automatic spin clip playing at no less than normal speed after finishing.
            if (1 > wheelAnimComp[wheelSpinClip.name].normalizedSpeed)
            {
                wheelAnimComp[wheelSpinClip.name].normalizedSpeed = 1f;
                wheelAnimComp.Blend(wheelSpinClip.name, 1f, 0f);
            }
        }
        else
        {


            if (!finished && completeThreshold < Mathf.Abs(wheelInterpolator.Value))
            {
                DoneEnoughSpin();
            }
            
            // prevAngle is stored only before finishing, which is the only time the tick check
            // reads it.
            prevAngle = wheelInterpolator.Value;
        }



    }

}
