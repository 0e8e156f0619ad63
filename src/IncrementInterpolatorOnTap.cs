/*
 * Raises an interpolator by incrementValue each time the watched widget is tapped, moving toward
 * the new target with low-pass smoothing. In whole-number mode it keeps its own running target, so
 * quick taps stack: from 2 with an increment of 1, two taps aim at 3 then 4 even if the value
 * still reads 2.x. If that target runs more than 1 ahead of the current value, it first drops back
 * to the value's integer part: a target of 4 with value 2.5 becomes 2, and the tap aims at 3.
 */
#region using

using UnityEngine;

#endregion

/// <summary>
/// A MonoBehaviour that increments an interpolator on taps.
/// </summary>
public class IncrementInterpolatorOnTap : MonoBehaviour
{
  #region Inspector Variables
  [SerializeField]
  private WidgetControlBase watchedWidget;

  [SerializeField]
  private Interpolator incrementedInterpolator;

  [SerializeField]
  private float incrementValue = 1.0f;

  [SerializeField]
  private float incrementLerp = 1.0f;

  [SerializeField]
  private bool doWholeNumbers = false;

  #endregion

  #region Private Variables

  private float desiredVal;

  #endregion

  #region Private Methods
  private void MsgTap( WidgetControlBase tappedWidget )
  {
    if( tappedWidget == watchedWidget )
    {
      if( doWholeNumbers )
      {
        // Favor the whole number...
        if( 1.0f < desiredVal - incrementedInterpolator.Value )
        {
          desiredVal = (int)( incrementedInterpolator.Value );
        }
      }
      Increment();
    }
  }

  private void Increment()
  {
    if( doWholeNumbers )
    {
      desiredVal += incrementValue;
      incrementedInterpolator.GoTo( new SmoothingData( desiredVal, incrementLerp ), Smoothing.LowPass );
    }
    else
    {
      incrementedInterpolator.GoTo( new SmoothingData( incrementedInterpolator.Value + incrementValue, incrementLerp ), Smoothing.LowPass );
    }
  }
  #endregion
  #region MonoBehaviour Methods
  private void Start()
  {
    if( null == watchedWidget )
    {
      watchedWidget = Gnog.Utility.GetComponentOnSelf<WidgetControlBase>( this, true );
    }

    // The running target starts at the interpolator's current value.
    desiredVal = incrementedInterpolator.Value;

    Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtTap );
  }
  #endregion
}
