/*
 * Every frame sets each listed particle system's emission rate from the interpolator, mixing
 * linearly between that entry's minRate and maxRate; a value of 0.5 with 0 and 10 gives 5. Values
 * outside 0 to 1 go past the range, so 1.5 gives 15. Awake adds an interpolator to this object if
 * none is assigned.
 */
#region using
using UnityEngine;
#endregion

/// <summary>
/// A MonoBehavior that takes an array of particle systems and an interpolator and changes their rates by interpolating between exposed 
/// min and max values.
/// </summary>
public class MultiParticleEmissionOnInterpolator : MonoBehaviour
{
  #region Public Types
  [System.Serializable]
  public class ParticleSystemEmissions
  {
    public ParticleSystem particleSystem;
    public float minRate = 0.0f;
    public float maxRate = 10.0f;
  }
  #endregion

  #region Inspector Variables
  [Tooltip( "Interpolator with smoothing to use as control value between min and max" )]
  public Interpolator interpolator;

  [Tooltip( "Particle systems and their relative min/max arrays" )]
  public ParticleSystemEmissions[] particleSystems;
  #endregion

  #region MonoBehaviour Methods

  void Awake()
  {
    if( null == interpolator )
    {
      interpolator = gameObject.AddComponent<Interpolator>();
      interpolator.description = "Particle System emission";
    }
  }

  void Update()
  {
    foreach( ParticleSystemEmissions particleSystemEmissions in particleSystems )
    {
      // The emission module is a handle to the particle system, so assigning its rate takes effect
      // on the system.
      ParticleSystem.EmissionModule em = particleSystemEmissions.particleSystem.emission;
      em.rate = new ParticleSystem.MinMaxCurve()
      {
        constantMax = particleSystemEmissions.minRate + ( interpolator.Value * ( particleSystemEmissions.maxRate - particleSystemEmissions.minRate ) )
      };
    }
  }

  #endregion
}
