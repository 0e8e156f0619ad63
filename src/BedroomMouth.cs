/*
 * Controls a mouth that stays locked until Unlock is called. Unlocking enables the mouth opening's
 * collider, swaps the hover clip, disables the hover event and tags the widget collider as
 * interactive. Once unlocked, arriving at the Gnoggin plays the singing clip a single time,
 * triggers a vibration and hides the tooth objects. Whenever the mouth is neither held nor opened,
 * it eases shut, and the looping sound's volume follows how far it is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class BedroomMouth : MonoBehaviour
{
    Widget widget;
    WidgetHoverOneShot widgetHover;

    SimpleMouth mouthOpening;
    [SerializeField] Interpolator mouthInterpolator;

    [SerializeField] Animation animationComponent;
    [SerializeField] AnimationClip startSingingClip;
    [SerializeField] AnimationClip unlockedHoverClip;
    [SerializeField] SendMessageOnEvent evtHover;

    [SerializeField] List<GameObject> toothThings = new List<GameObject>();

    [SerializeField] VibrationType vibRumbleType;

    bool grabbed;
    bool hasPlayedSinging = false;
    bool isLocked = true;
    Vector2 prevstick;
    float currentLerp;
    [SerializeField] float returnLerp = 0.01f;

    [SerializeField] AudioClip sndOpenMouth;

    void MsgGrabbedWidget(GameObject obj)
    {
        // Only a grab on this widget's own collider object counts.
        if(obj == widget.colliderObject)
            Grab();
    }
    void MsgReleasedWidget()
    {
        if(grabbed)
        	Release();
    }

    void MsgArriveAtGnoggin(params object [] args)
    {
        // Singing needs the mouth unlocked, a clip assigned, and no earlier performance, because
        // hasPlayedSinging is set and never cleared.
        if(!isLocked && !hasPlayedSinging && null != startSingingClip)
            StartSinging();
    }

    void Grab()
    {
        grabbed = true;
    }
    void Release()
    {
        grabbed = false;
    }

    void Lock()
    {
        // Disabling the opening's collider blocks interaction with the mouth opening until Unlock
        // enables it again.
        mouthOpening.widget.colliderObject.GetComponent<Collider>().enabled = false;
    }

    public void Unlock()
    {
        // The isLocked guard makes repeated calls do nothing after the first.
        if(isLocked)
        {
            isLocked = false;
            widgetHover.hoverClip = unlockedHoverClip;
            mouthOpening.widget.colliderObject.GetComponent<Collider>().enabled = true;
            evtHover.enabled = false;
            widget.colliderObject.tag = "Interactive";
        }
    }

    void StartSinging()
    {
        hasPlayedSinging = true;
        animationComponent.Blend(startSingingClip.name, 1.0f, 0.01f);

		SingletonMonoBehaviour<Vibration>.Instance.PlayVibrationType(vibRumbleType, false);

        // Deactivating every tooth object hides them for the rest of the scene, since nothing here
        // reactivates them.
        foreach(GameObject thing in toothThings)
            thing.SetActive(false);
    }

    void Awake()
    {
        // SimpleMouth and Widget are required on this object, and Lock and Update use them without
        // null checks.
        mouthOpening = Gnog.Utility.GetComponentOnSelf<SimpleMouth>(this, true);
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        widgetHover = this.gameObject.GetComponent<WidgetHoverOneShot>();

        // The sound plays from the start at zero volume. Update ties its volume to the mouth's
        // openness.
        GetComponent<AudioSource>().volume = 0.0f;
        GetComponent<AudioSource>().Play();
    }

    void Start ()
	{
        Lock();
        // The first SendMessageOnEvent whose message is MsgHoverWidget replaces the serialized
        // evtHover. If none matches, the serialized one is kept.
        foreach(SendMessageOnEvent evt in gameObject.GetComponents<SendMessageOnEvent>())
        {
            if("MsgHoverWidget" == evt.message)
            {
                evtHover = evt;
                break;
            }
        }
	}
	
	void Update ()
	{
        // The mouth is pulled toward closed at returnLerp every frame it is neither held nor
        // opened.
        if(!grabbed && !mouthOpening.Opened)
            mouthInterpolator.GoTo(new SmoothingData(0.0f, returnLerp), Smoothing.LowPass);

        GetComponent<AudioSource>().volume = mouthInterpolator.Value;
	}
}
