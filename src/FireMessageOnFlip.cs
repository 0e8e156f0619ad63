#region using

using UnityEngine;

using Gnog;

#endregion

/// <summary>
/// Ties a SendMessage call to the Head of Gnog flipping to one state or another.
/// </summary>
public class FireMessageOnFlip : MonoBehaviour
{
  #region Inspector Variables

  /// <summary>
  /// The head whose flip state (and component) we're using.
  /// </summary>
  [Tooltip("GenericFacingControls to watch.  Defaults to looking attached to GameObject.")]
  public GenericFacingControls watchedHead;

  /// <summary>
	/// Which transition will set off the message (assuming transition to/from front/back works)
  /// </summary>
  public FlipType flipType;

  /// <summary>
  /// The object to send the message to.  Defaults to this GameObject.
  /// </summary>
  [Tooltip("GameObject to receive the message.  Defaults to attached object.")]
  public GameObject msgTarget;

  /// <summary>
  /// Message to send.
  /// </summary>
  public string msgName = string.Empty;

  /// <summary>
  /// Argument to send to message.  Can be [empty].  Overloads SendMethods, so only one at a time.
  /// </summary>
  public string msgArg = string.Empty;

  /// <summary>
  /// If firing the message only one time
  /// </summary>
  [SerializeField]
  private bool doOnce;

  #endregion

  #region Inspector Enums

  /// <summary>
	/// Flip event determines if it fires on leaving the front/back or on arriving on the front/back
  /// </summary>
  public enum FlipType
  {
    StartFromFace,
    StartFromBack,
    StartFromBoth,
    StopAtFace,
    StopAtBack,
    StopAtBoth
  };

  #endregion

  #region Message Handlers

  /// <summary>
  /// Runs for every flip start the object receives, so the sender check keeps other heads from
  /// firing this; the Stop types fall through to the default case here.
  /// </summary>
  private void MsgGnogStartFlip( FlipFacingInfo info )
  {
    if( info.sender == watchedHead )
    {
      switch( flipType )
      {
      case FlipType.StartFromFace:
        if( info.wasOnFront )
        {
          FireMessage();
        }
        break;

      case FlipType.StartFromBack:
        if( !info.wasOnFront )
        {
          FireMessage();
        }
        break;

      case FlipType.StartFromBoth:
        FireMessage();
        break;

      default:
        break;
      }
    }
  }

  private void MsgGnogArrivesBack( GenericFacingControls sender )
  {
    if( sender == watchedHead )
    {
      switch( flipType )
      {
      case FlipType.StopAtBack:
      case FlipType.StopAtBoth:
        FireMessage();
        break;

      default:
        break;
      }
    }
  }

  private void MsgGnogArrivesFace( GenericFacingControls sender )
  {
    if( sender == watchedHead )
    {
      switch( flipType )
      {
      case FlipType.StopAtFace:
      case FlipType.StopAtBoth:
        FireMessage();
        break;

      default:
        break;
      }
    }
  }
  #endregion

  #region Private Methods

  /// <summary>
  /// Send the message
  /// </summary>
  private void FireMessage()
  {
    // The target and message name are set in the inspector; msgArg is always passed, even when it
    // is empty.
    msgTarget.SendMessage( msgName, msgArg );

    // With doOnce only the component is destroyed, so the sender components added in Start stay on
    // the object.
    if( doOnce )
    {
      Destroy( this );
    }
  }
  #endregion

  #region MonoBehaviour methods

  /// <summary>
  /// Init
  /// </summary>
  private void Awake()
  {
    // An explicitly assigned head takes priority; only when none is assigned do we fall back to a
    // component on this object.
    if( null == watchedHead )
    {
      watchedHead = gameObject.GetComponent<GenericFacingControls>();

      if( null == watchedHead )
      {
        Debug.LogError( "FireAnimationOnFlip needs a watchedHead, or to be on an object with a GenericFacingControls component!" );
        Destroy( this );
        return;
      }
    }

    // Heads without the "Gnog" tag are rejected and the component removes itself before Start can
    // add any senders.
    if( "Gnog" != watchedHead.gameObject.tag )
    {
      Debug.LogError( "FireAnimationOnFlip needs a watchedHead with the proper GNOGGIN tag!" );
      Destroy( this );
      return;
    }

    // A missing target falls back to this object, so FireMessage never needs a null check for it.
    if( null == msgTarget )
    {
      msgTarget = gameObject;
    }
  }

  /// <summary>
  /// Add our sender components
  /// </summary>
  private void Start()
  {
    // Only the events that this flipType listens for get a sender, so every start type needs the
    // start-flip event and the Stop types need the arrival events.
    bool needFlipToFront = false, needFlipToBack = false, needStartFlip = false;

    switch( flipType )
    {
    case FlipType.StartFromFace:
      needStartFlip = true;
      break;

    case FlipType.StartFromBack:
      needStartFlip = true;
      break;

    case FlipType.StartFromBoth:
      needStartFlip = true;
      break;

    case FlipType.StopAtFace:
      needFlipToFront = true;
      break;

    case FlipType.StopAtBack:
      needFlipToBack = true;
      break;

    case FlipType.StopAtBoth:
      needFlipToFront = needFlipToBack = true;
      break;

    default:
      break;
    }

    if( needStartFlip )
    {
      Utility.AddSendMessageComponent( gameObject, Events.EvtGnogStartFlip );
    }

    if( needFlipToFront )
    {
      Utility.AddSendMessageComponent( gameObject, Events.EvtGnogArrivesFace );
    }

    if( needFlipToBack )
    {
      Utility.AddSendMessageComponent( gameObject, Events.EvtGnogArrivesBack );
    }
  }
  #endregion
}
