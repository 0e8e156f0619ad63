#region using 

using UnityEngine;

#endregion

/// <summary>
/// A small MonoBehaviour that loops an animation while or while not interpolator is over a threshold.
/// </summary>
public class LoopAnimationWhileInterpolator : MonoBehaviour
{
  #region Inspector Variables
  [SerializeField]
  private Animation animComp;

  [SerializeField]
  private AnimationClip animClip;

  [SerializeField]
  private Interpolator interpolator;

  [SerializeField]
  private float threshold = 0.9f;

  [SerializeField]
  private bool doWhileAbove = true;
  #endregion

  #region Private Variables
  private bool running;
  #endregion

  #region Private Methods

  private void CheckInterpolator()
  {
    if( running )
    {
      if( doWhileAbove )
      {
        // Stop and start use the same threshold, so a value hovering around it can toggle every
        // frame. A value exactly at the threshold causes no change.
        if( threshold > interpolator.Value )
        {
          StopClip();
        }
      }
      else
      {
        if( threshold < interpolator.Value )
        {
          StopClip();
        }
      }
    }
    else
    {
      if( doWhileAbove )
      {
        if( threshold < interpolator.Value )
        {
          RunClip();
        }
      }
      else
      {
        if( threshold > interpolator.Value )
        {
          RunClip();
        }
      }
    }
  }

  private void RunClip()
  {
    running = true;
    AnimationState state = animComp[ animClip.name ];
    // The state is disabled while its time is reset, so the restart takes effect from frame 0.
    state.enabled = false; //stop it from running now
    state.normalizedTime = 0f; //reset it to start
    state.wrapMode = WrapMode.Loop;
    animComp.Blend( animClip.name, 1.0f, 0.0f );
    state.enabled = true; //turn it back on, thereby playing the animation
  }

  private void StopClip()
  {
    running = false;
    AnimationState state = animComp[ animClip.name ];
    state.enabled = false; //stop it from running now
    // Keeps only the fraction of the loop count, so the clip finishes its current cycle once and
    // then stops. For example, 3.4 becomes 0.4.
    state.normalizedTime = state.normalizedTime - (int)state.normalizedTime;
    state.wrapMode = WrapMode.Once;
    state.enabled = true; //turn it back on, thereby playing the animation
  }

  #endregion

  #region MonoBehaviour Methods

  private void Start()
  {
    // Start checks once so a value already past the threshold starts the loop right away.
    CheckInterpolator();
  }

  private void Update()
  {
    CheckInterpolator();
  }

  #endregion

}
