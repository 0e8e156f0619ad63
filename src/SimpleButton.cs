/*
 * Toggles a button widget between on and off on each grab. Tap flips the state: TurnOn blends the
 * press clip, eases the interpolator to 1 and plays a sound, while TurnOff blends the release clip
 * and eases it to 0. Either one can also switch the object's hover responses off while the button
 * is on. With releaseImmediately, a coroutine makes the cursor release the tap one frame later.
 * Awake creates an interpolator if none is set and can start the button pressed without a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleButton : WidgetControlBase
{
	[SerializeField] AnimationClip pressOnClip;
	[SerializeField] AnimationClip releaseOffClip;
	[SerializeField] float onLerp = 0.1f;
	[SerializeField] float offLerp = 0.1f;

	[SerializeField] string onAudioTag = "buttonpress";
	[SerializeField] bool startsPressed;
	[SerializeField] bool disableHoversWhileOn;
	[SerializeField] bool disableWhileAnimating;
    [SerializeField] bool releaseImmediately = true;

    CursorControls cursorControls;
	CursorFading cursorFading;

	bool tapped;

	public bool Tapped
	{
		get{return tapped;}
	}

	void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject)
		{
			Tap();
		}		
	}
    public override bool ConnectsToIca()
    {
        return false;
    }
    public void Tap()
	{
		if(disableWhileAnimating)
		{
			// A tap is ignored while either clip is still playing, so a press cannot interrupt an
			// animation that is already running.
			if(widget.animationCmp.IsPlaying(pressOnClip.name)
				|| widget.animationCmp.IsPlaying(releaseOffClip.name))
			{
				return;
			}
		}

		if(tapped)
		{
			TurnOff();
		}
		else
		{
			TurnOn();
		}




		if(releaseImmediately)
		{
			// The release is sent from a coroutine so that it happens on the next frame rather
			// than during this grab.
			StartCoroutine(DoTapRelease());
		}
		
	}
	/// <summary>
	/// playSound lets Awake turn the button on at startup without playing the press sound.
	/// </summary>
	void TurnOn(bool playSound = true)
	{
		tapped = true;
		
		widget.animationCmp.Blend(pressOnClip.name,1,0);

		interpolator.GoTo(new SmoothingData(1, onLerp, 0)
		, Smoothing.LowPass);

		if(disableHoversWhileOn)
		{
			foreach(var hover in gameObject.GetComponents<WidgetHoverResponse>())
			{
				hover.enabled = false;
			}
		}
		if(playSound)
		{
			gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
		}
		
	}
	void TurnOff()
	{
		tapped = false;

		
		widget.animationCmp.Blend(releaseOffClip.name,1,0);

		interpolator.GoTo(new SmoothingData(0, offLerp, 0)
		, Smoothing.LowPass);

		if(disableHoversWhileOn)
		{
			foreach(var hover in gameObject.GetComponents<WidgetHoverResponse>())
			{
				hover.enabled = true;
			}
		}
		// Once hovers are re-enabled, an unhover message goes to this object unless the cursor is
		// still over this widget's collider.
		if(disableHoversWhileOn && FindObjectOfType<CursorControls>().HoveredObject != widget.colliderObject)
		{
			SendMessage("MsgUnhoverWidget");
		}
	}
	public void ForceTurnOn()
	{
		if(!tapped)
		{
			// Blend leaves other clips playing, so the release clip is stopped first to keep only
			// the press clip running.
			widget.animationCmp.Stop(releaseOffClip.name);
			TurnOn(true);
		}
	}
	public void ForceTurnOff()
	{
		if(tapped)
		{
			// Likewise stops the press clip before blending the release clip.
			widget.animationCmp.Stop(pressOnClip.name);
			TurnOff();
		}
	}

	IEnumerator DoTapRelease()
	{
		// The cursor objects are looked up once and cached for later taps.
		if(null == cursorControls)
		{
			cursorControls = FindObjectOfType<CursorControls>();
		}
		if(null == cursorFading)
		{
			cursorFading = FindObjectOfType<CursorFading>();
		}
		// Waits one frame before forcing the release.
		yield return null;

		
		cursorControls.ForceTapRelease();
		cursorFading.Reset();

	}
	void Awake ()
	{
		if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }

		if(null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Button on/off";
		}

		if(startsPressed)
		{
			TurnOn(false);
		}
		
		// Only grabs are registered, because release messages are not used and each tap toggles
		// the state.
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
	}
}
