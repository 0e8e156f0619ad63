/*
 * Turns emission on or off through the particle system's rate over time. The rate is set to
 * particleRate while doEmit is true and to 0 otherwise; this is applied at Start and again
 * whenever doEmit changes. It also runs in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TriggerParticleRate : MonoBehaviour
	{
		public bool doEmit = false;
		
		[SerializeField] private float particleRate = 1f;
		
		
		private bool prev;
		
		private ParticleSystem psys;
		
		/// <summary>
		/// A module handle, so writes to it reach the particle system without being assigned back.
		/// </summary>
		private ParticleSystem.EmissionModule emitModule;
		void Start()
		{
			
			prev = doEmit;
			
			psys = GetComponent<ParticleSystem>();

			emitModule = psys.emission;
			
			if (doEmit)
			{
				emitModule.rateOverTime = particleRate;
			}
			else
			{
				emitModule.rateOverTime = 0f;
			}
		}
		
		void Update()
		{
			if (!prev && doEmit)
			{
				
				emitModule.rateOverTime = particleRate;
			}
			else if (prev && !doEmit)
			{
				emitModule.rateOverTime = 0f;
			}
			
			prev = doEmit;
		}
	}
