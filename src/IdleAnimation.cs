/*
 * Plays idle animation clips after random delays, in one of two modes. In sequence mode one shared
 * timer drives clips drawn from a shuffled bucket, so each clip plays once per round before any
 * repeats. In independent mode every clip has its own timer and delay. Each timer's first delay
 * comes from the initial range and later ones from minTime to maxTime. Timers stop while a widget
 * is grabbed, unless ignoreGrabState is set, and clips are sampled back to their start when the
 * animated object goes inactive.
 */
#region using

using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// Component to randomly play animations after a random delay.
/// </summary>
public class IdleAnimation : MonoBehaviour
{
  [SerializeField]
  private Animation animComp;

  [SerializeField]
  private AnimationClip[] clips;

  [SerializeField]
  private bool animateIndependently;

  [SerializeField]
  private bool ignoreGrabState;

  [SerializeField]
  private float initialMinTime = 1.0f;

  [SerializeField]
  private float initialMaxTime = 5.0f;

  [SerializeField]
  private float minTime = 10.0f;

  [SerializeField]
  private float maxTime = 20.0f;

  /// <summary>
  /// Clips not yet played this round, in shuffled order; PlayAnimation removes from the front.
  /// </summary>
  private List<AnimationClip> clipBucket = new List<AnimationClip>();

  private bool didInitial;
  private bool accumulating;
  private float elapsedTime;
  private float delay;

  /// <summary>
  /// Per-clip timer state, used only in independent mode; Start allocates each array with
  /// clips.Length entries, indexed the same as clips.
  /// </summary>
  private bool[] didInitialIndep;
  private float[] elapsedTimeIndep;
  private float[] delayIndep;

  /// <summary>
  /// Tied to the component Signal to stop playing back animations.
  /// </summary>
  private void MsgGrabbedWidget( GameObject obj )
  {
    if (ignoreGrabState)
    {
      return;
    }

    accumulating = false;
  }

  /// <summary>
  /// Tied to the component Signal to start playing back animations.
  /// </summary>
  private void MsgReleasedWidget()
  {
    if( ignoreGrabState )
    {
      return;
    }

    accumulating = true;
  }

  /// <summary>
  /// Set up the next delay time
  /// </summary>
  private void GetNextDelay(int ind=-1)
  {
    // An index of -1 selects the shared sequence timer; any other index selects that clip's
    // entries in the per-clip arrays.
    if (ind==-1)
    {
      // With the default ranges the first delay falls between 1 and 5 seconds and every later one
      // between 10 and 20.
      delay = didInitial ? Random.Range(minTime, maxTime) : Random.Range(initialMinTime, initialMaxTime);
      didInitial = true;
    }
    else
    {
      delayIndep[ind] = didInitialIndep[ind] ? Random.Range(minTime, maxTime) : Random.Range(initialMinTime, initialMaxTime);
      didInitialIndep[ind] = true;
    }
    
  }

  /// <summary>
  /// Refill the bucket to restart in-order playback.
  /// </summary>
  private void RefillBucket()
  {
    // Clearing first means the bucket holds exactly one entry per element of clips after the
    // shuffle.
    clipBucket.Clear();

    foreach( AnimationClip clip in clips )
    {
      clipBucket.Add( clip );
    }

    Gnog.TypedUtility<AnimationClip>.FisherYatesShuffle( clipBucket );
  }

  /// <summary>
  /// Play the next animation from the shuffled bucket (sequentially driven).
  /// </summary>
  private void PlayAnimation()
  {
    if( clipBucket.Count == 0 )
    {
      RefillBucket();
    }

    AnimationClip clip = clipBucket[ 0 ];
    clipBucket.RemoveAt( 0 );

    // A fade length of 0 brings the clip to full weight at once.
    animComp.Blend( clip.name, 1.0f, 0.0f );
    // Resetting the timer here, then drawing a new delay, starts the wait for the next clip.
    elapsedTime = 0.0f;

    GetNextDelay();
  }

  private void PlayIndependentAnimation( int ind )
  {
    animComp.Blend( clips[ ind ].name, 1.0f, 0.0f );
    elapsedTimeIndep[ ind ] = 0.0f;

    GetNextDelay(ind);
  }

  private bool wasActive;
  
  private void UpdateInSequence()
  {
    if( elapsedTime > delay )
    {
      PlayAnimation();
    }

    // On the frame the object goes from active to inactive, sampling each clip at time 0 restores
    // the pose at the clip's start.
    bool active = animComp.gameObject.activeInHierarchy;
    if( wasActive && !active )
    {
      // We were active before, shut down now...
      foreach( AnimationClip clip in clips )
      {
        clip.SampleAnimation( animComp.gameObject, 0.0f );
      }
    }

    wasActive = active;
  }

  private void UpdateIndependent()
  {
    for( int i = 0; i < clips.Length; ++i )
    {
      if( elapsedTimeIndep[ i ] > delayIndep[ i ] )
      {
        PlayIndependentAnimation( i );
      }

      bool active = animComp.gameObject.activeInHierarchy;
      if( wasActive && !active )
      {
        // We were active before, shut down now...
        foreach( AnimationClip clip in clips )
        {
          clip.SampleAnimation( animComp.gameObject, 0.0f );
        }
      }

      wasActive = active;
    }
  }
  #region MonoBehaviour Methods

  private void Awake()
  {
    Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtGrabbedWidget );
    Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtReleasedWidget );
  }

  private void Start()
  {
    // Timers start running and keep running until a grab message arrives.
    accumulating = true;

    if( animateIndependently )
    {
      didInitialIndep = new bool[ clips.Length ];
      elapsedTimeIndep = new float[ clips.Length ];
      delayIndep = new float[ clips.Length ];

      for( int i = 0; i < clips.Length; ++i )
      {
        didInitialIndep[ i ] = false;
        GetNextDelay( i );
      }
    }

    else 
    { 
      GetNextDelay(-1); 
    }
    
  }

  private void Update()
  {
    // While grabbed the timers stand still, but the checks below still run, so a clip only plays
    // once its delay has already passed.
    if( accumulating )
    {
      if( animateIndependently )
      {
        for( int i = 0; i < clips.Length; ++i )
        {
          elapsedTimeIndep[ i ] += Time.deltaTime;
        }
      }
      else
        elapsedTime += Time.deltaTime;
    }

    if( animateIndependently )
      UpdateIndependent();
    else
      UpdateInSequence();
  }

  #endregion
}
