#region using

using UnityEngine;

#endregion

/// <summary>
/// Monitors some value.  WHen the interpolator.Value is within targetBuffer of targetValue, interpolates the result to 1, otherwise to zero.
/// </summary>
public class InterpolatorIsWithinRange : MonoBehaviour
{
  #region Inspector Variables
  /// <summary>
  /// The interpolator we're watching in general.
  /// </summary>
  [SerializeField]
  private Interpolator watchedInterpolator;

  /// <summary>
  /// The value to check for positions around.
  /// </summary>
  [SerializeField]
  private float targetValue = 1.0f;

  /// <summary>
  /// The buffer range around our targetValue where we should switch on.
  /// </summary>
  [SerializeField]
  private float targetBuffer = 0.1f;

  /// <summary>
  /// The interpolator we're changing in general.
  /// </summary>
  [SerializeField]
  private Interpolator resultInterpolator;

  /// <summary>
  /// The amount to lerp when we turn on.
  /// </summary>
  [SerializeField]
  private float onLerp = 1.0f;

  /// <summary>
  /// The amount to lerp when we turn off.
  /// </summary>
  [SerializeField]
  private float offLerp = 1.0f;
  #endregion

  #region Private Data
  private bool isOn = false;
  #endregion

  #region Private Methods
  private void TurnOn()
  {
    isOn = true;
    resultInterpolator.GoTo( new SmoothingData( 1.0f, onLerp ), Smoothing.LowPass );
  }

  private void TurnOff()
  {
    isOn = false;
    resultInterpolator.GoTo( new SmoothingData( 0.0f, offLerp ), Smoothing.LowPass );
  }
  #endregion

  #region MonoBehaviour Methods
  void Update()
  {
    if( isOn )
    {
      // Strict comparisons on both sides mean a distance exactly equal to targetBuffer changes
      // neither state.
      if( targetBuffer < Mathf.Abs( watchedInterpolator.Value - targetValue ) )
      {
        TurnOff();
      }
    }
    else
    {
      if( targetBuffer > Mathf.Abs( watchedInterpolator.Value - targetValue ) )
      {
        TurnOn();
      }
    }
  }
  #endregion
}
