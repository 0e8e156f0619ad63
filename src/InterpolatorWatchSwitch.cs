#region using

using UnityEngine;

#endregion

/// <summary>
/// A MonoBehaviour that checks to see whether an Interpolator passes/does not pass a given threshold and switches our state appropriately.  Employs hysteresis.
/// Be sure to handle that your hysteresis range is... reasonable.... (i.e. threshold down > threshold up)
/// Process turn on/turn off events at a high level, so we can apply these from subscribed components for events, etc.
/// </summary>
public class InterpolatorWatchSwitch : LogicResponse
{
  #region Inspector Variables
  [SerializeField]
  private Interpolator watchedInterpolator;

  [SerializeField]
  private bool flip;

  [SerializeField]
  private float onValue = 0.9f;

  [SerializeField]
  private float offValue = 0.9f;

  [SerializeField]
  private float onLerp = 0.1f;

  [SerializeField]
  private float offLerp = 0.1f;

  [SerializeField]
  private Interpolator controlInterpolator;

	[SerializeField]
	private string onAudioTag;

	[SerializeField]
	private string offAudioTag;

  #endregion

  #region Private Data

  private bool isOn = false;

  #endregion

  #region Public Methods

  public override void TriggerOn()
  {
    TurnOn();
  }

  public override void TriggerOff()
  {
    TurnOff();
  }
  #endregion

  #region Private Methods

  private void DoInterpolatorUpdate()
  {
    if( isOn )
    {
      // With flip unset, the state turns on above onValue and off below offValue; flip swaps both.
      // When the two values are equal, as in the defaults, there is no hysteresis band.
      if( ( flip && offValue < watchedInterpolator.Value ) ||
          ( !flip && offValue > watchedInterpolator.Value ) )
      {
        TurnOff();
      }
    }
    else
    {
      if( ( flip && onValue > watchedInterpolator.Value ) ||
          ( !flip && onValue < watchedInterpolator.Value ) )
      {
        TurnOn();
      }
    }
  }

  private void TurnOn()
  {
    isOn = true;
    controlInterpolator.GoTo( new SmoothingData( 1.0f, onLerp ), Smoothing.LowPass );
		// DontRequireReceiver lets the sound message go unanswered; it is sent even when the tag
		// is empty.
		gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
  }

  private void TurnOff()
  {
    isOn = false;
    controlInterpolator.GoTo( new SmoothingData( 0.0f, offLerp ), Smoothing.LowPass );
		gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
  }
  #endregion

  #region MonoBehaviour Methods

  /// <summary>
  /// Query whether we're on.
  /// </summary>
  public bool IsOn()
  {
    return isOn;
  }

  /// <summary>
  /// Init some values to sane starting levels.
  /// </summary>
  void Start()
  {
    if( watchedInterpolator )
    {
      // The start state uses the same on test as Update, so flip applies from the first frame.
      if( ( flip && onValue > watchedInterpolator.Value ) ||
          ( !flip && onValue < watchedInterpolator.Value ) )
      {
        isOn = true;

        // Set our interpolator value and lerp to on.
        controlInterpolator.Value = 1.0f;
        controlInterpolator.GoTo( new SmoothingData( 1.0f, 1.0f ), Smoothing.LowPass );
      }
      else
      {
        isOn = false;

        // Set our interpolator value and lerp to off.
        controlInterpolator.Value = 0.0f;
        controlInterpolator.GoTo( new SmoothingData( 0.0f, 1.0f ), Smoothing.LowPass );
      }
    }
  }

  void Update()
  {
    if( watchedInterpolator )
    {
      DoInterpolatorUpdate();
    }
  }
  #endregion
}
