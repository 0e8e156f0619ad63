using UnityEngine;

/// <summary>
/// Sets the result to 1 when every watched transform's forward lies within bufferAngle of the
/// reference vector, in the chosen sense.
/// </summary>
public class AllTransformsFacingDirection : MonoBehaviour {
	public enum CheckType
	{
		SameDirection,
		OppositeDirection,
		EitherDirection
	}
	
	[SerializeField]
	Transform[] watchedTransforms;
	[SerializeField]
	CheckType desiredDirection;
	[SerializeField]
	Vector3 referenceVector = Vector3.back;
	[SerializeField]
	Interpolator resultInterpolator;
	
	// Also, we don't want to check every frame, and we don't want to check continually during continual input.
	[SerializeField]
	bool checkWhenReleased;
	[SerializeField]
	float bufferAngle = 5.0f;
	[SerializeField]
	float checkDelay = -1.0f;
	
	float buffer;
	
	bool isOn = false;
	
	void MsgReleasedWidget()
	{
		if ( checkWhenReleased )
		{
			// A delay of zero or below checks immediately.
			if (0.0f < checkDelay)
			{
				Invoke("CheckTransforms", checkDelay);
			}
			else
			{
				CheckTransforms();
			}
		}
	}
	
	void CheckTransforms()
	{
		bool match = true;
		
		foreach(Transform xfm in watchedTransforms)
		{
			float dot = Vector3.Dot(xfm.forward, referenceVector);
			
			switch(desiredDirection)
			{
				case CheckType.EitherDirection:
					// Either direction accepts both parallel and antiparallel facing.
					if ( (1.0f - buffer) < Mathf.Abs(dot) ) { }
					else { match = false; }
					break;
				case CheckType.OppositeDirection:
					if ( (1.0f - buffer) < -(dot) ) { }
					else { match = false; }
					break;
				case CheckType.SameDirection:
					if ( (1.0f - buffer) < (dot) ) { }
					else { match = false; }
					break;
			}
		}
		
		// Writes the result only on a change of state.
		if (match)
		{
			if (!isOn) { TurnOn(); }
		}
		else if (isOn)
		{
			{ TurnOff(); }
		}
	}
	
	void TurnOn()
	{
		isOn = true;
		resultInterpolator.Value = 1.0f;
	}
	
	void TurnOff()
	{
		isOn = false;
		resultInterpolator.Value = 0.0f;
	}
	
	void Start () {
		Vector3 offVector = referenceVector;
		
		// The buffer is the dot-product drop for a turn of bufferAngle about Y. At 5 degrees this
		// is 1 - cos 5° ≈ 0.0038.
		offVector = Quaternion.AngleAxis(bufferAngle, Vector3.up) * offVector;
		
		buffer = 1.0f - Vector3.Dot(referenceVector, offVector);
		
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}
	
	void Update () {
		// We check transforms to be on in the release method, so we have to do the
		// constant in update case for those that don't.
		if ( checkWhenReleased ) { }
		else
		{
			CheckTransforms();
		}
	}
}
