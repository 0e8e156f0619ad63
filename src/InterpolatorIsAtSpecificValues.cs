#region using

using System.Collections.Generic;
using UnityEngine;
#endregion

/// <summary>
/// Monitors some value.  When the interpolator.Value is one of our specific values, either turn our result data on from 0 to 1, or reverse it if desired.
/// </summary>
public class InterpolatorIsAtSpecificValues : MonoBehaviour
{
  #region Inspector Variables
  [SerializeField]
  private Interpolator watchedInterpolator;

  /// <summary>
  /// The interpolator we turn on or off.
  /// </summary>
  [SerializeField]
  private Interpolator resultInterpolator;
    
  /// <summary>
  /// The value the interpolator should be at (checks vs. equals)
  /// </summary>
  [SerializeField]
  private List<float> values = new List<float>();

  [SerializeField]
  private float onLerp = 1.0f;

  [SerializeField]
  private float offLerp = 1.0f;

  [SerializeField]
  private bool reverseResult = false;
  #endregion

  #region Private Data

  private bool isOn = false;

  #endregion

  #region Private Methods

  private bool IsAtSomeValue()
  {
    for( int i = 0, c = values.Count; i < c; ++i )
    {
      // Exact float equality is used, so a value that only comes close to an entry never matches.
      if( watchedInterpolator.Value == values[i] )
      {
        return true;
      }
    }

    return false;
  }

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
    // In reverse mode the output stays at 1 except while the value equals an entry; otherwise the
    // output is 1 only while it does.
    if( reverseResult )
    {
      // This reverses the result behavior - i.e. if we're turned on, we turn ourselves off when the interpolator matches, and vice versa.
      if( isOn )
      {
        if( IsAtSomeValue() )
        {
          TurnOff();
        }
        // Otherwise, we match up well enough...
      }
      else
      {
        if( !IsAtSomeValue() )
        {
          TurnOn();
        }
        // Otherwise, we're still off...
      }
    }
    else
    {
      if( isOn )
      {
        if( IsAtSomeValue() )
        {
          // Good values, we're happy...
        }
        else
        {
          TurnOff();
        }
      }
      else
      {
        if( IsAtSomeValue() )
        {
          TurnOn();
        }
        // otherwise, we're still off...
      }
    }

  }
  #endregion
}
