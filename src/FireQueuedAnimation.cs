#region using

using System.Collections;

using UnityEngine;

using Gnog;
#endregion

/// <summary>
/// A small class that plays an animation at the right time or times.
/// 
/// This is the queued version.  By default, the animation isn't played until 
/// flipping is complete.
/// </summary>
public class FireQueuedAnimation : MonoBehaviour
{

  #region Inspector Variables

  /// <summary>
  /// The head whose flip state (and component) we're using.
  /// </summary>
  [Tooltip("GenericFacingControls to watch.  Defaults to looking attached to GameObject.")]
  public GenericFacingControls watchedHead;

  /// <summary>
	/// Which transition will set off the animation (assuming transition to/from front/back works)
  /// </summary>
  public FlipType flipType;

  /// <summary>
  /// The specific animation component this object will play from.
  /// </summary>
  public Animation animationComponent;

  /// <summary>
  /// The sole animation from the component we'll get and play
  /// </summary>
  public AnimationClip animClip;

  /// <summary>
  /// If firing the animation only one time
  /// </summary>
  public bool doOnce = true;
  #endregion

  #region Inspector Enums

  /// <summary>
	/// Flip event determines if it fires on arriving on the front or on the back
  /// </summary>
  public enum FlipType
  {
    FireOnBack,
    FireOnFront
  };

  #endregion

  #region Message Handlers

  // We pass against this the same as normal, only we play our animation before finishing up.
  private void MsgGnogArrivesBack( GenericFacingControls sender )
  {
    // Unity still delivers SendMessage calls to disabled components, so this check makes a
    // disabled component ignore arrivals.
    if( !enabled || sender != watchedHead )
    {
      return;
    }

    if( flipType == FlipType.FireOnBack )
    {
      StartCoroutine( FireAnimation() );
    }
  }

  // We pass against this the same as normal, only we play our animation before finishing up.
  private void MsgGnogArrivesFace( GenericFacingControls sender )
  {
    if( !enabled || sender != watchedHead )
    {
      return;
    }

    if( flipType == FlipType.FireOnFront )
    {
      StartCoroutine( FireAnimation() );
    }
  }
  #endregion

  #region Private Methods

  // We're trying to lock out interaction while this is running.

  private IEnumerator FireAnimation()
  {
    // We disable interaction while this is running...must be locked...
    EventManager.Push( Events.EvtControlsDisabled.ToString(), true );

    // Assumes a CursorFading exists in the scene; without one, fade is null and the next line
    // throws.
    CursorFading fade = GameObject.FindObjectOfType<CursorFading>();
    fade.RestFast();

    // Now play the animation...
    animationComponent[ animClip.name ].normalizedSpeed = 1.0f;
    // Blend with a fade length of zero snaps the clip to full weight, and the loop below waits
    // until the clip is no longer playing.
    animationComponent.Blend( animClip.name, 1.0f, 0.0f );

    while( animationComponent.IsPlaying( animClip.name ) )
    {
      yield return null;
    }

    // We unlock interaction....reactivate the controls...
    EventManager.Push( Events.EvtControlsEnabled.ToString(), null );
    // Controls are enabled again only after the clip ends, so if the coroutine stops early they
    // stay disabled.
    fade.WakeFast();

    if( doOnce )
    {
      // Clean up and kill ourselves....
      MonoBehaviour[] behaviors = gameObject.GetComponents<MonoBehaviour>();
      // Two MonoBehaviours means this component plus one other, likely the added sender, so the
      // whole object goes; anything more and only this component is removed.
      if( 2 == behaviors.Length )
      {
        Destroy( gameObject );
      }
      else
      {
        Destroy( this );
      }
    }
  }
  #endregion

  #region MonoBehaviour Methods

  /// <summary>
  /// Init
  /// </summary>
  private void Awake()
  {
    // We set up a few who susses out if these things are null or not...
    if( null == watchedHead )
    {
      // Same head lookup and tag check as FireMessageOnFlip; a failure removes only this
      // component.
      watchedHead = gameObject.GetComponent<GenericFacingControls>();

      if( null == watchedHead )
      {
        Debug.LogError( "FireAnimationOnFlip needs a watchedHead, or to be on an object with a GenericFacingControls component!" );
        Destroy( this );
        return;
      }
    }

    if( "Gnog" != watchedHead.gameObject.tag )
    {
      Debug.LogError( "FireAnimationOnFlip needs a watchedHead with the proper GNOGGIN tag!" );
      Destroy( this );
      return;
    }
  }

  /// <summary>
  /// Add our sender components
  /// </summary>
  private void Start()
  {
    bool needFlipToFront = false, needFlipToBack = false;

    switch( flipType )
    {
    case FlipType.FireOnBack:
      needFlipToBack = true;
      break;

    case FlipType.FireOnFront:
      needFlipToFront = true;
      break;

    default:
      break;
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
