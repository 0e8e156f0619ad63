/*
 * Watches an interpolator every frame and acts once it crosses upward past threshold: it pushes
 * the widget-released event, forces a tap release on any CursorControls found, then removes this
 * component, its GameObject, or nothing, as destroyType says.
 */
#region using

using UnityEngine;

#endregion

/// <summary>
/// A MonoBehaviour to consolidate all scripts which need to force a release.
/// </summary>
public class ForceReleaseOnInterpolator : MonoBehaviour
{
  #region Inspector Variables
  [SerializeField]
  private Interpolator interpolator;

  [SerializeField]
  private Destroyables destroyType;

  [SerializeField]
  private float threshold = 0.9f;
  #endregion

  #region Private Variables
  private float currVal;
  private float prevVal;
  #endregion

  #region Private Methods
  private void Release()
  {
    EventManager.Push( Events.EvtReleasedWidget.ToString(), null );
    CursorControls cursor = FindObjectOfType<CursorControls>();
   
    if( cursor )
    {
      cursor.ForceTapRelease();
    }
    
    switch( destroyType )
    {
      case Destroyables.Component:
        Destroy( this );
        break;

      case Destroyables.GameObject:
        Destroy( gameObject );
        break;

      default:
      case Destroyables.None:
        break;
    }
  }
  #endregion

  #region MonoBehaviour Methods
  private void Start()
  {
    // Seeding both values from the current value means a value already above threshold at start is
    // not a crossing.
    currVal = prevVal = interpolator.Value;
  }

  private void Update()
  {
    currVal = interpolator.Value;

    // Both tests are strict, so with threshold 0.9 a move from 0.9 to 0.95 releases nothing.
    if( currVal > threshold && prevVal < threshold )
    {
      Release();
    }

    prevVal = currVal;
  }
  #endregion
}
