/*
 * Drives a grabbable main-menu letter's looping sound and its spring-back. While the letter is
 * grabbed, the volume follows the left stick's horizontal deflection. On release the sound fades
 * to silence, and after timeBeforeReturn seconds the letter's interpolator eases back to zero.
 */
using UnityEngine;

public class MainMenuAnimLetter : MonoBehaviour
{
  [SerializeField]
  private float returnLerp = 0.1f;
  [SerializeField]
  private float timeBeforeReturn = 1.0f;
  [SerializeField]
  private Interpolator interpolator;
  [SerializeField]
  private Interpolator audioInterpolator;

  private Widget widget;
  private bool grabbed = false;
  private bool startedReturn = false;
  private float timeWhenRelease;
  private void MsgGrabbedWidget( GameObject obj ) {
    // Grab messages carry the grabbed collider, so only a match with this widget's collider
    // counts.
    if( obj == widget.colliderObject ) {
      Grab();
    }
  }
  private void MsgReleasedWidget() {
    if( grabbed ) {
      Release();
    }
  }
  private void Grab() {
    grabbed = true;
    startedReturn = false;
  }
  private void Release() {
    grabbed = false;
    timeWhenRelease = Time.time;
    // begin response
    audioInterpolator.GoTo( new SmoothingData( 0.0f, 0.01f, 0.0f ), Smoothing.LowPass );
  }
  private void UpdateIdle() {
    // timeWhenRelease starts at zero, so this return also fires once Time.time passes
    // timeBeforeReturn, even if the letter was never grabbed.
    if( !startedReturn && Time.time - timeWhenRelease > timeBeforeReturn ) {
      startedReturn = true;
      interpolator.GoTo( new SmoothingData( 0.0f, returnLerp, 0.0f ), Smoothing.LowPass );
    }
  }

  private void Start() {
    widget = Gnog.Utility.GetComponentOnSelf<Widget>( this, true );
    // The clip starts playing at zero volume, so Update only has to set the volume.
    GetComponent<AudioSource>().volume = 0.0f;
    GetComponent<AudioSource>().Play();
  }
  private void Update() {
    if( grabbed ) {
      // read joystick control
      float delta = InControl.InputManager.ActiveDevice.LeftStickX.Value;

      // place audio stuff
      audioInterpolator.GoTo( new SmoothingData( Mathf.Abs( delta ), 0.01f, 0.0f ), Smoothing.LowPass );
    }
    else {
      UpdateIdle();
    }

    // update audio component
    GetComponent<AudioSource>().volume = audioInterpolator.Value;
  }
}
