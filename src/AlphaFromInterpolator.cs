using UnityEngine;

/// <summary>
/// Scales the material alpha by the interpolator, relative to the alpha it started with.
/// </summary>
public class AlphaFromInterpolator : MonoBehaviour {
	// Useful for debugging, mostly. Actually, maybe for effect and nothing else...?
	
	[SerializeField]
	Interpolator interpolator;

	float baseAlpha;
	
	string colourName = "_Color";
	
	/// <summary>
	/// Awake caches the alpha before other components' Start can change it.
	/// </summary>
	void Awake() // too late for Start, apparently
	{
		// Falls back to _TintColor for materials that have no _Color.
		if ( GetComponent<Renderer>().material.HasProperty("_Color") ) { }
		else if ( GetComponent<Renderer>().material.HasProperty("_TintColor") ) { colourName = "_TintColor"; }
		else { colourName = "_CANNOT FIND COLOUR NAME FOR MATERIAL ON " + gameObject.name; }
		
		baseAlpha = GetComponent<Renderer>().material.GetColor(colourName).a;
	}

	void Update () {
		Color col = GetComponent<Renderer>().material.GetColor(colourName);
		GetComponent<Renderer>().material.SetColor(colourName, new Color(col.r, col.g, col.b, interpolator.Value * baseAlpha));
	}
}
