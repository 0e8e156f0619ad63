#region using
using UnityEngine;
#endregion

/// <summary>
/// A MonoBehavior that takes a particle system and an interpolator and changes the rate by interpolating between exposed 
/// min and max values.
/// </summary>
public class ParticleSystemEmissionOnInterpolator : MonoBehaviour
{
  #region Inspector Variables
  [Tooltip( "Particle system to change" )]
  public ParticleSystem particleSystem;

  [Tooltip( "Interpolator with smoothing to use as control value between min and max" )]
  public Interpolator interpolator;

  [Tooltip( "min emission rate to use when interpolator value is zero" )]
  public float minRate = 0.0f;

  [Tooltip( "max emission rate to use when interpolator value is one" )]
  public float maxRate = 10.0f;
  #endregion

  #region MonoBehaviour Methods

  void Awake()
  {
    if( null == particleSystem )
    {
      particleSystem = Gnog.Utility.GetComponentOnSelf<ParticleSystem>( this, true );
    }

    if( null == interpolator )
    {
      interpolator = gameObject.AddComponent<Interpolator>();
      interpolator.description = "Particle System emission";
    }
  }

  void Update()
  {
    // Same linear map as the multi version: min 2, max 10 and a value of 0.5 give 6.
    particleSystem.emissionRate = minRate + ( interpolator.Value * ( maxRate - minRate ) );
  }

  #endregion
}
