#region using

using System.Collections;
using UnityEngine;

#endregion

/// <summary>
/// Monitors some value.  When the value "passes" a threshold, runs a target interpolator value up to 1 and back down to zero, after a duration.
/// </summary>
public class FireTimedInterpolator : MonoBehaviour
{
  #region Inspector Variables
  /// <summary>
  /// The interpolator watched for the timed update call
  /// </summary>
  public Interpolator watchedInterpolator;

  /// <summary>
  /// The Interpolator fired for this duration
  /// </summary>
  public Interpolator resultInterpolator;

  /// <summary>
  /// This duration of the interpolation.
  /// </summary>
  public float duration = 10.0f;

  /// <summary>
  /// Variable to determine if we exit prematurely if the result state reverses
  /// </summary>
  public bool exitEarly = false;

  /// <summary>
  /// Buffer to check around
  /// </summary>
  public float targetThreshold = 0.9f;

  /// <summary>
  /// The amount for the "smoothing" applied to our result Interpolator...lower means a "smaller" step per frame.<= 1.
  /// </summary>
  public float onLerp = 1.0f;

  /// <summary>
  /// The amount for the "smoothing" applied to both our result Interpolator for turning off...lower means a "smaller" step per frame.<= 1.
  /// </summary>
  public float offLerp = 1.0f;

  /// <summary>
  /// Option to determine whether the method should be executed when the state increases or decreased.
  /// </summary>
  public bool fireWhenIncreasing = true;
  #endregion

  #region Public Data
  /// <summary>
  /// Query to know if we're "on" or not
  /// </summary>
  public bool isOn = false;
  #endregion

  #region Private Data
  private float prevVal;
  private float firedTime;
  #endregion
  #region MonoBehaviour Methods
  /// <summary>
  /// Start
  /// </summary>
  private void Start()
  {
  }

  /// <summary>
  /// Update
  /// </summary>
  private void Update()
  {
    // While on, only the stop test runs, so a second crossing cannot restart the timer before
    // Stop.
    if( isOn )
    {
      if( ShouldStop() )
      {
        Stop();
      }
    }
    else
    {
      if( ShouldFire() )
      {
        Fire();
      }
    }

    // prevVal is updated after the tests, so every crossing compares this frame with the last one.
    // It starts at 0, so the first frame can count as a rising crossing.
    prevVal = watchedInterpolator.Value;
  }
  #endregion
  #region Private Methods
  /// <summary>
  /// Test if we can start the effect (value increased above threshold, for instance).
  /// </summary>
  /// <returns></returns>
  private bool ShouldFire()
  {
    float val = watchedInterpolator.Value;
    if( fireWhenIncreasing )
    {
      // Both comparisons are strict, so a value exactly at the threshold counts as neither side;
      // with a threshold of 0.9, going from 0.9 to 0.95 does not fire.
      if( prevVal < targetThreshold && val > targetThreshold )
      {
        return true;
      }
    }
    else
    {
      if( prevVal > targetThreshold && val < targetThreshold )
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Test if we can end the effect (value decreased below threshold, for instance).
  /// </summary>
  /// <returns></returns>
  private bool ShouldStop()
  {
    // The duration is measured from Fire in scaled game time. With a duration of 10 and a fire at
    // time 3, the stop happens on the first frame after time 13.
    if( Time.time - firedTime > duration)
    {
      return true;
    }

    if( !exitEarly )
    {
      return false;
    }

    float val = watchedInterpolator.Value;
    if( fireWhenIncreasing )
    {
      // An early exit is the opposite crossing of the one that fired.
      if( prevVal > targetThreshold && val < targetThreshold )
      {
        return true;
      }
    }
    else
    {
      if( prevVal < targetThreshold && val > targetThreshold )
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Turns this effect on
  /// </summary>
  private void Fire()
  {
    isOn = true;
    firedTime = Time.time;
    resultInterpolator.GoTo( new SmoothingData( 1.0f, onLerp ), Smoothing.LowPass );
  }

  /// <summary>
  /// Turns this effect off
  /// </summary>
  private void Stop()
  {
    isOn = false;
    resultInterpolator.GoTo( new SmoothingData( 0.0f, offLerp ), Smoothing.LowPass );
  }

  private IEnumerator DoTimer()
  {
    yield return null;
  }
  #endregion
}
