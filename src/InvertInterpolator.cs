#region using

using UnityEngine;
#endregion

/// <summary>
/// Monitor another Interpolator, and set resultInterpolator to its inverse (such that 0 is 1 and 1 is 0)
/// </summary>
public class InvertInterpolator : MonoBehaviour
{
  #region Inspector Variables
  public Interpolator sourceInterpolator;
  public Interpolator resultInterpolator;
  #endregion

  #region MonoBehaviour Methods
  void Update()
  {
    // For a source of 0.25 the result is 0.75. Values outside 0..1 invert past the ends, so 1.5
    // gives -0.5.
    resultInterpolator.Value = ( 1.0f - sourceInterpolator.Value );
  }
  #endregion
}
