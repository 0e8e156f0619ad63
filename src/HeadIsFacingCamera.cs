using UnityEngine;

/// <summary>
/// A component to test when the head is facing the camera and turn on/off an interpolated value.
/// </summary>
public class HeadIsFacingCamera : MonoBehaviour
{

  #region Inspector Variables
  /// <summary>
  /// The gnog head that we're watching.
  /// </summary>
  public GenericFacingControls watchedHead;

  /// <summary>
  /// The interpolator we're changing.
  /// </summary>
  public Interpolator interpolator;
  #endregion

  #region Private Variables
  private Interpolator headInterpolator;
  private bool facingCamera = false;
  #endregion

  private void TurnOn()
  {
    facingCamera = true;
    interpolator.GoTo( new SmoothingData( 1.0f, 1.0f ), Smoothing.LowPass );
  }

  private void TurnOff()
  {
    facingCamera = false;
    interpolator.GoTo( new SmoothingData( 0.0f, 1.0f ), Smoothing.LowPass );
  }

  #region MonoBehaviour Methods

  private void Start()
  {
    // Only the head's interpolator at 2.0 counts as facing at start; Update then follows
    // FacingCamera.
    facingCamera = Mathf.Approximately( watchedHead.interpolator.Value, 2.0f );
  }

  private void Update()
  {
    // GoTo is called only when the facing state changes, not every frame.
    if( facingCamera )
    {
      if( false == watchedHead.FacingCamera  )
      {
        TurnOff();
      }
    }
    else if( watchedHead.FacingCamera )
    {
      TurnOn();
    }
  }

  #endregion

}
