/*
 * Drives a bump animation on a widget: grabbing the widget's collider eases the bump interpolator
 * toward 1 and plays the on sound, and releasing eases it back to 0 and plays the off sound. Awake
 * resolves the widget and creates the interpolator when none is assigned. Start then ties that
 * interpolator to the bump clip so the clip follows its value. Release runs as a coroutine that
 * can wait a fixed delay and then wait until a second interpolator drops low enough, and the
 * shared grabbed flag lets a grab during that wait cancel the release.
 */
using UnityEngine;
using Gnog;
using System.Collections;

public class WidgetBumpWaitOnInterpolator : MonoBehaviour {

	#region public vars

	public float bumpLerp = 0.1f;
	public AnimationClip bumpClip;
	public Interpolator bumpInterpolator;

	#endregion

	#region private vars

	/// <summary>
	/// waitInterpolator must fall to or below this value before the bump turns off; it is not used
	/// when no waitInterpolator is set.
	/// </summary>
	[SerializeField] float waitUntilBelow = 0.1f;
	[SerializeField] bool destroyInterpOnDeath = true;
	[SerializeField] float delayBeforeBumpOff;
	[SerializeField] Interpolator waitInterpolator;
	[SerializeField] bool destroyOnBump;
	[SerializeField] string onAudioTag = "bump on";
	[SerializeField] string offAudioTag = "bump off";

	private Widget widget;
	private bool grabbed;

	#endregion

	#region messages

	void MsgGrabbedWidget(GameObject obj) {
		if( enabled && obj == widget.colliderObject ) {
			grabbed = true;
			bumpInterpolator.GoTo(new SmoothingData(1f, bumpLerp, 0f), Smoothing.LowPass);
			gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
			if(destroyOnBump) {
				// With destroyOnBump the component removes itself after the first grab, so no
				// release turns the bump off and OnDestroy leaves the interpolator in place.
				Object.Destroy(this);
			}
		}
	}

	void MsgReleasedWidget() {
		if(enabled && grabbed) {
			StartCoroutine(Release());
		}
	}

	#endregion

	IEnumerator Release() {
		// Cleared before waiting, so a grab that arrives during the wait sets it again and the
		// check below stops the release.
		grabbed = false;
		if(0 < delayBeforeBumpOff) {
			yield return new WaitForSeconds(delayBeforeBumpOff);
		}
		if(null != waitInterpolator) {
			while(waitInterpolator.Value > waitUntilBelow) {
				yield return null;
			}
		}
		if(grabbed) {
			// re-grabbed
			yield break;
		}
		bumpInterpolator.GoTo(new SmoothingData(0f, bumpLerp, 0f), Smoothing.LowPass);
		gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Awake() {
		if(null == widget) {
			widget = Utility.GetComponentOnSelf<Widget>(this,true);
		}
		if(null == widget.animationCmp) {
			Object.Destroy(this);
			return;
		}
		Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
		if(null == bumpInterpolator) {
			bumpInterpolator = gameObject.AddComponent<Interpolator>();
			bumpInterpolator.description = "Bump interpolator";
		}
	}

	void Start() {
		if(bumpClip) {
			Utility.ConnectWidgetToIca(widget, bumpInterpolator, bumpClip);		
		}
	}

	void OnDestroy() {
		if(!destroyOnBump && destroyInterpOnDeath) {
			Object.Destroy(bumpInterpolator);
		}
	}
}
