/*
 * Turns a set of main-menu objects to face the left stick's direction while the widget is grabbed.
 * It also plays a sound whose volume tracks how far the objects still have to turn. Update slerps
 * every object toward one shared target rotation. After release and a delay, that target resets to
 * the first object's starting rotation, using a separate rate.
 */
using UnityEngine;

public class MainMenuCircularAffordance : MonoBehaviour
{
  [SerializeField]
  private float angleOffset;
  [SerializeField]
  private float joystickThreshold = 0.9f;
  [SerializeField]
  private float rotLerp = 0.1f;
  [SerializeField]
  private float returnLerp = 0.1f;
  [SerializeField]
  private float timeBeforeReturn = 1.0f;
  [SerializeField]
  private float releaseLerp = 0.01f;
  [SerializeField]
  private GameObject[] rotatingObjects;

  /// <summary>
  /// The stick is compared by squared length, so no square root is needed.
  /// </summary>
  private float threshsq;
  private Widget widget;
  private Interpolator audioInterpolator;
  private bool grabbed = false;
  private bool startedReturn = false;
  private Quaternion originalRotation;
  private Quaternion targetRotation;
  private float currentLerp;
  private float timeWhenRelease;
  private void MsgGrabbedWidget( GameObject obj ) {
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
    currentLerp = rotLerp;
  }
  private void Release() {
    grabbed = false;
    timeWhenRelease = Time.time;
    // begin response
    audioInterpolator.GoTo( new SmoothingData( 0.0f, releaseLerp, 0.0f ), Smoothing.LowPass );
  }
  private void UpdateIdle() {
    if( !startedReturn && Time.time - timeWhenRelease > timeBeforeReturn ) {
      startedReturn = true;
      targetRotation = originalRotation;
      currentLerp = returnLerp;
    }
  }
  private void UpdateGrabbed() {
    // read joystick control
    float x = InControl.InputManager.ActiveDevice.LeftStickX.Value;
    float z = InControl.InputManager.ActiveDevice.LeftStickY.Value;
    float magsq = x * x + z * z;
    // With the default threshold of 0.9 the bar is 0.81, so a stick at (0.6, 0.6) gives 0.72 and
    // leaves the target unchanged.
    if( threshsq < magsq ) {
      // compute target rotation
      Vector3 dir = new Vector3( -x, 0.0f, z );
      // Stick x is negated and the vector is turned by angleOffset about the up axis before the
      // objects' right axis is aimed at it.
      Vector3 newdir = Quaternion.AngleAxis( angleOffset, Vector3.up ) * dir;
      // The volume target is the remaining angle divided by 30 degrees and clamped to 0..1, so 15
      // degrees left gives 0.5.
      targetRotation.SetFromToRotation( Vector3.right, newdir );

      // place audio stuff
      audioInterpolator.GoTo( new SmoothingData( Mathf.Clamp( Quaternion.Angle( targetRotation, rotatingObjects[0].transform.localRotation ) / 30.0f, 0.0f, 1.0f ), 0.1f, 0.0f ), Smoothing.LowPass );
    }
  }

  private void Awake() {
    audioInterpolator = gameObject.GetComponent<Interpolator>();
    threshsq = joystickThreshold * joystickThreshold;
    targetRotation = Quaternion.AngleAxis( 0.0f, Vector3.up );
    // rotatingObjects needs at least one element, because its first entry supplies both the return
    // rotation and the audio angle.
    originalRotation = rotatingObjects[0].transform.localRotation;
  }
  private void Start() {
    widget = Gnog.Utility.GetComponentOnSelf<Widget>( this, true );
    GetComponent<AudioSource>().volume = 0.0f;
    GetComponent<AudioSource>().Play();
  }
  private void Update() {
    if( grabbed ) {
      UpdateGrabbed();
    }
    else {
      UpdateIdle();
    }

    foreach( var obj in rotatingObjects ) {
      // currentLerp is zero until a grab or the idle return sets it, so the objects hold still
      // before then.
      Quaternion myRotation = Quaternion.Slerp( obj.transform.localRotation, targetRotation, currentLerp );
      obj.transform.localRotation = myRotation;
    }

    // update audio component
    GetComponent<AudioSource>().volume = audioInterpolator.Value;
  }
}
