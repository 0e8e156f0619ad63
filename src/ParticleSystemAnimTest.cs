/*
 * Sets up the attached particle system's velocity-over-lifetime module at start. The module is
 * enabled and simulated in local space, and X velocity is picked at random between minCurve and
 * maxCurve with a multiplier of 1.
 */
using UnityEngine;

public class ParticleSystemAnimTest : MonoBehaviour
{
	public ParticleSystem pSys;
	public float rotX = 0;
	public float rotY = 0;
	public float rotZ = 0;
	public float velMinX = 0;
	public float velMaxX = 0;
	public float velMinY = 0;
	public float velMaxY = 0;
	public float velMinZ = 0;
	public float velMaxZ = 0;
	public AnimationCurve minCurve;
	public AnimationCurve maxCurve;

	void DoVelocity()
	{
		var vel = pSys.velocityOverLifetime;
		vel.enabled = true;
		
		var velX = vel.x;
		velX.constantMin = velMinX;
		velX.constantMax = velMaxX;
		vel.x = velX;
		var velY = vel.y;
		velY.constantMin = velMinY;
		velY.constantMax = velMaxY;
		vel.y = velY;
		var velZ = vel.z;
		velZ.constantMin = velMinZ;
		velZ.constantMax = velMaxZ;
		vel.z = velZ;
	}

	void DoRotation()
	{
		var rot = pSys.rotationOverLifetime;
		rot.enabled = true;
		rot.separateAxes = true;
		// Each axis curve is a struct copy, so it is edited and then assigned back to the module
		// for the change to take effect.
		var rotX = rot.x;
		rotX.constantMax = this.rotX;
		rot.x = rotX;
		var rotY = rot.y;
		rotY.constantMax = this.rotY;
		rot.y = rotY;
		var rotZ = rot.z;
		rotZ.constantMax = this.rotZ;
		rot.z = rotZ;
	}

	void Start ()
	{
		var vel = pSys.velocityOverLifetime;
		vel.enabled = true;
		vel.space = ParticleSystemSimulationSpace.Local;
		
		var velX = new ParticleSystem.MinMaxCurve(1, this.minCurve, this.maxCurve);
		vel.x = velX;

		
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
