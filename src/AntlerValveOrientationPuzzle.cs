/*
 * Each frame tests whether every rotating transform points within wiggleRoomAngle of the reference
 * transform's forward. It eases resultInterpolator toward 1 when all of them do and toward 0
 * otherwise.
 */
using UnityEngine;

public class AntlerValveOrientationPuzzle : MonoBehaviour 
{
	[SerializeField]
	private Transform[]	rotatingObjects;
	[SerializeField]
	private Transform referenceObject;
	[SerializeField]
	private float wiggleRoomAngle = 10f;
	[SerializeField]
	private Interpolator resultInterpolator;
	[SerializeField]
	private float onLerp = 1f;
	[SerializeField]
	private float offLerp = 1f;

	private bool isOn;

	void TurnOn()
	{
		this.isOn = true;
		this.resultInterpolator.GoTo( new SmoothingData(1f,this.onLerp, 0f), Smoothing.LowPass );
	}
	void TurnOff()
	{
		this.isOn = false;
		this.resultInterpolator.GoTo( new SmoothingData(0f,this.offLerp, 0f), Smoothing.LowPass );
	}

	#region Mono

	void Update()
	{
		Vector3 aim = Vector3.forward;

		Vector3 wiggleBounds = Quaternion.AngleAxis( this.wiggleRoomAngle, Vector3.up ) * aim;
		// minDot is the cosine of wiggleRoomAngle: 10 degrees gives about 0.985, so an object 15
		// degrees off (dot about 0.966) breaks the match.
		float minDot = Vector3.Dot( aim, wiggleBounds );

		// Assume parallel, and find exceptions
		bool parallel = true;
		for( int i=0; i < this.rotatingObjects.Length; ++i )
		{
			if( minDot > Vector3.Dot( this.referenceObject.forward, this.rotatingObjects[i].forward ) )
			{
				parallel = false;
				break;
			}
		}

		if (parallel)
		{
			// isOn makes GoTo fire only when the state changes, not on every frame.
			if (false == isOn)
			{
				TurnOn();
			}
		}
		else if (isOn)
		{
			TurnOff();
		}
	}

	#endregion Mono
}
