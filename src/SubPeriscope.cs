/*
 * Locks the periscope until an eyebrows interpolator goes positive, then tracks when it faces one
 * of three targets. On that signal, EyebrowsFinished turns on SubPeriscopeController and removes
 * the AND switch, plus the eyebrow controllers if set. It then waits for the unlock interpolator
 * to reach 0.99, starts the particles, enables the grab messenger and bump component, and places
 * the targets. While unlocked, CheckTargetFacing runs every checkTime seconds. While grabbed and
 * not facing a target, it sends an acquire message to targetNotifiers, starts the repeating
 * vibration and plays a lock-on sound. Turning away from every target sends MsgLoseTarget.
 */
using UnityEngine;
using System.Collections;

public class SubPeriscope : MonoBehaviour 
{
    /// <summary>
    /// Enabled only at the end of EyebrowsFinished, after unlock.
    /// </summary>
    public MonoBehaviour bumpComponent;
    [SerializeField] ParticleSystem[] periParticles = null;
    [SerializeField] Interpolator periRotationInterpolator = null;
    private SubPeriscopeController subPeriscopeController;

    private SendMessageOnEvent evtGrabbed;

    [SerializeField] Eyebrows eyebrows;

    [SerializeField] Targets targets;
    /// <summary>
    /// Minimum seconds between facing checks, compared with lastCheckTime in UpdateUnlocked.
    /// </summary>
    [SerializeField] float checkTime = 0.05f;

    [SerializeField] float vibrationOffTime = 0.25f;
    
    [SerializeField] InterpolatorControlledAnimation unlockInterpControl;

    [SerializeField] GameObject[] targetNotifiers;

    [SerializeField] Audio sounds;

    private Widget widget;

    /// <summary>
    /// Set at the start of EyebrowsFinished, so UpdateLocked starts that coroutine once, not on
    /// every frame while the eyebrows stay positive.
    /// </summary>
    private bool eyebrowsFinished = false;
    private bool grabbed = false;
    private float lastCheckTime = 0f;
    private bool unlocked = false;

    /// <summary>
    /// While true, CheckTargetFacing only looks for loss of the target, so no second acquire can
    /// fire until the current target is lost.
    /// </summary>
    private bool facingTarget = false;
    private float currentTargetAngle = 0f;
    private float nextTargetAngle = 0f;

    /// <summary>
    /// Target directions as fractions of a full turn; they stay 0 until PlaceAllTargets runs at
    /// unlock.
    /// </summary>
    private float keyAngle = 0f, whaleAngle = 0f, squidAngle = 0f;
    //---------------------------------------------------------------------
    // Gnog Messages
    //---------------------------------------------------------------------
    private void MsgGrabbedWidget(GameObject obj)
    {
        // Only grabs of this widget's own collider count; widget is found in Start.
        if(obj == widget.colliderObject)
        {
           grabbed = true; 
        }
    }

    //---------------------------------------------------------------------
    private void MsgReleasedWidget()
    {
        grabbed = false;
        // Release stops the vibration coroutine even while a target is still faced.
        StopVibration();
    }

    //---------------------------------------------------------------------
    // Updates
    //---------------------------------------------------------------------
    private void UpdateLocked()
    {
        // Polled every frame while locked; any value above 0 counts as the eyebrows being done.
        if(!eyebrowsFinished && eyebrows.boolInterpolator.Value > 0f)
        {
           StartCoroutine(EyebrowsFinished());
        }
    }

    private void UpdateUnlocked()
    {
        // Throttles the angle math to at most one check per checkTime, which is 0.05 s by default.
        if(Time.time - lastCheckTime > checkTime)
        {
            CheckTargetFacing();
        }    
    }
    //---------------------------------------------------------------------
    // State Changes
    //---------------------------------------------------------------------
    IEnumerator EyebrowsFinished()
    {
        // Set first, before any yield, so the next Update cannot start a second copy of this
        // coroutine.
        eyebrowsFinished = true;
        // The controller stays off from Awake until here, so the player can rotate the periscope
        // only after the eyebrows.
        subPeriscopeController.enabled = true;
        lastCheckTime = Time.time;
        Destroy(gameObject.GetComponent<InterpolatorSwitchAND>());
        if(eyebrows.diableEyebrowsAfter)
        {
            Destroy(eyebrows.ltController);
            Destroy(eyebrows.rtController);
        }
        // Checks once per frame until the unlock interpolator reaches at least 0.99.
        while(0.99f > unlockInterpControl.interpolator.Value)
        {
            yield return null;
        }

        //Unlock the periscope opening sequence
        Destroy(unlockInterpControl);

        unlocked = true;

        // Awake deactivated and stopped these, so they appear only on unlock.
        foreach(ParticleSystem p in periParticles)
        {
            p.gameObject.SetActive(true);
            p.Play();
        }
        //Allow script to send messages through messenger
        evtGrabbed.enabled = true;
        // bumpComponent is enabled only here.
        bumpComponent.enabled = true;

        PlaceAllTargets();
    }

    [System.Serializable]
    class Eyebrows
    {
        public GameObject ltController;
        public GameObject rtController;
        public Interpolator boolInterpolator;
        public bool diableEyebrowsAfter = true;
    }
    private void PlaceAllTargets()
    {
        // Times 360 these give the key at 180°, the whale at 60° and the squid at 300°, each 120°
        // from the others.
        keyAngle = 0.50f;
        whaleAngle = 0.16666667f;
        squidAngle = 0.83333333f;
    }
    //---------------------------------------------------------------------
    private void CheckTargetFacing()
    {
        // The interpolator value counts turns, so times 360 it becomes degrees. Vector3.Angle
        // returns the unsigned gap between the two directions, from 0 to 180, which makes whole
        // turns and wrap-around irrelevant. For example, a value of 1.95 is 702°, pointing the
        // same way as 342°, and is 42° from the squid at 300°.
        float realAngle = periRotationInterpolator.Value;
        float keyAngleInDegrees = Vector3.Angle(Quaternion.AngleAxis(keyAngle * 360f, Vector3.up) * Vector3.forward, Quaternion.AngleAxis((realAngle * 360f), Vector3.up) * Vector3.forward);
        float whaleAngleInDegrees = Vector3.Angle(Quaternion.AngleAxis(whaleAngle * 360f, Vector3.up) * Vector3.forward, Quaternion.AngleAxis((realAngle * 360f), Vector3.up) * Vector3.forward);
        float squidAngleInDegrees = Vector3.Angle(Quaternion.AngleAxis(squidAngle * 360f, Vector3.up) * Vector3.forward, Quaternion.AngleAxis((realAngle * 360f), Vector3.up) * Vector3.forward);
        if(facingTarget)
        {
            // Loss needs every target to be more than targetAngleBuffer degrees away. With the
            // default 10, a held key target at 180° is lost only past 170° or 190°.
            if (targets.targetAngleBuffer < keyAngleInDegrees && targets.targetAngleBuffer < whaleAngleInDegrees && targets.targetAngleBuffer < squidAngleInDegrees)
            {
                LoseTarget();
            }
        }
        else if (grabbed)
        {
            bool acquirTarget = false;
            // Targets are tested key, whale, squid in that order, so if more than one is inside
            // the buffer, only the first sends its message.
            if(targets.targetAngleBuffer > keyAngleInDegrees)
            {
                acquirTarget = true;
                foreach(GameObject g in targetNotifiers)
                {
                    // The message carries no argument, and notifiers without a handler are skipped
                    // without error.
                    g.SendMessage("MsgAcquireKey",null, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (targets.targetAngleBuffer > whaleAngleInDegrees)
            {
                acquirTarget = true;
                foreach(GameObject g in targetNotifiers)
                {
                    g.SendMessage("MsgAcquireWhale",null, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (targets.targetAngleBuffer > squidAngleInDegrees)
            {
                acquirTarget = true;
                foreach(GameObject g in targetNotifiers)
                {
                    g.SendMessage("MsgAcquireSquid",null, SendMessageOptions.DontRequireReceiver);
                }
            }
            if(acquirTarget)
            {
                AcquireTarget();
            }
        }
        // Reset after every check, including ones that change nothing, to restart the checkTime
        // interval.
        lastCheckTime = Time.time;
    }
    
    //---------------------------------------------------------------------
    private void AcquireTarget()
    {
        facingTarget = true;
        targets.onTargetInterpolator.GoTo(new SmoothingData(1f, targets.acquireLerp), Smoothing.LowPass);
        // The coroutine is started by name so that StopVibration can stop it by the same string.
        StartCoroutine("TargetVibration");
        sounds.srcAudio.PlayOneShot(sounds.sndLockOn);
    }
    //---------------------------------------------------------------------
    private void LoseTarget()
    {
        facingTarget = false;
        targets.onTargetInterpolator.GoTo(new SmoothingData(0f, targets.loseLerp), Smoothing.LowPass);
        targets.onKeyInterpolator.GoTo(new SmoothingData(0f, targets.loseLerp), Smoothing.LowPass);
        foreach (GameObject g in targetNotifiers)
        {
            // No SendMessageOptions is given, so each notifier is expected to have a MsgLoseTarget
            // receiver.
            g.SendMessage("MsgLoseTarget");
        }
        StopVibration();
    }
    //---------------------------------------------------------------------
    private IEnumerator TargetVibration()
    {
        while(true)
        {
            Vibration.Instance.PlayVibrationType(VibrationType.HEAVY_QUICK_HOVER);
            // Each cycle lasts 1 + vibrationOffTime seconds, which is 1.25 s by default.
            yield return new WaitForSeconds(1f + vibrationOffTime);
        }
    }

    private void StopVibration()
    {
        StopCoroutine("TargetVibration");
    }
    //---------------------------------------------------------------------
    // Editor Settings
    //---------------------------------------------------------------------
    [System.Serializable]
    class Targets
    {
        public Interpolator onTargetInterpolator = null;
        public Interpolator onKeyInterpolator = null;
        /// <summary>
        /// Angle in degrees within which a target counts as faced.
        /// </summary>
        public float targetAngleBuffer = 10f;
        public float acquireLerp = 0.1f;
        public float loseLerp = 0.1f;
        public int maxTimesWithoutKey = 3;
    }

    [System.Serializable]
    class Audio
    {
        public AudioSource srcAudio;
        public AudioClip sndLockOn;
    }

    //---------------------------------------------------------------------
    // Unity Methods
    //---------------------------------------------------------------------
	void Awake () 
    {
        // SubPeriscopeController must be on the same object; it is turned off here before its
        // Start and Update can run.
        subPeriscopeController = gameObject.GetComponent<SubPeriscopeController>();
        subPeriscopeController.enabled = false;
        foreach(ParticleSystem p in periParticles)
        {
            p.gameObject.SetActive(false);
            p.Stop();
        }
	}

    //---------------------------------------------------------------------
    private void Start () 
    {
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);

        // Finds the messenger component whose message is MsgGrabbedWidget; if there are several,
        // the last one found is kept.
        SendMessageOnEvent[] smComps = gameObject.GetComponents<SendMessageOnEvent>();
        foreach(SendMessageOnEvent sm in smComps)
        {
            if("MsgGrabbedWidget" == sm.message)
            {
                evtGrabbed = sm;
            }
        }
	}
    
    //---------------------------------------------------------------------
    private void Update () 
    {
        // Dispatches each frame to the locked or unlocked routine; unlocked is set only inside
        // EyebrowsFinished.
        if(unlocked)
        {
            UpdateUnlocked();
        }
        else
        {
            UpdateLocked();
        }
	}
}
