/*
 * Emits numBurstParticles at once from the attached particle system each time doBurst goes from
 * false to true. This also works in edit mode, and a burst fires at Start if doBurst is already
 * true.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TriggerParticleBurst : MonoBehaviour
	{
		public bool doBurst = false;
		[SerializeField] private int numBurstParticles = 10;
		
		private bool prev;
		
		private ParticleSystem pSys;
		
		void Start()
		{
			prev = doBurst;
			
			pSys = GetComponent<ParticleSystem>();
			
			if (null == pSys)
			{
				Debug.LogError("Requires particle system!");
				// Only this component is removed; the GameObject stays.
				Destroy(this);
				
				return;
			}
			
			if (doBurst)
			{
				pSys.Emit(numBurstParticles);	
			}
		}
		
		void Update()
		{
			if (!prev && doBurst && null != pSys)
			{
				pSys.Emit(numBurstParticles);
			}
			
			prev = doBurst;
		}
	}
