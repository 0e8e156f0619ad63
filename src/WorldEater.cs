/*
 * On Awake, instantiates the Meta resource if no Meta exists, then hides every direct child unless
 * the current level is the title screen. A level named levelSelect-carousel-ar skips the hiding.
 */
using UnityEngine;

public class WorldEater : MonoBehaviour
{
	public GameLevel 	thisLevel;

	public void HideEverything() { SetStatus(false); }
	public void ShowEverything() { SetStatus(true); }
	void SetStatus( bool s )
	{
		// Enumerating a Transform visits only direct children; deeper objects follow their
		// parent's active state.
		foreach( Transform t in this.transform )
			t.gameObject.SetActive( s );
	}

	void Awake ()
	{
		string thisLevelName = Gnog.Utility.GameLevelToLevelName( this.thisLevel );

		Meta m = GameObject.FindObjectOfType<Meta>();
		if( null == m )
		{
			GameObject metaGo = GameObject.Instantiate( Resources.Load( "Meta" ), Vector3.zero, Quaternion.identity ) as GameObject;
		}

		if( "levelSelect-carousel-ar" == thisLevelName )
		{
			return;
		}

		// Always show everything in the TitleScreenLevel
		if( GameLevel.TitleScreen != SingletonMonoBehaviour<GameLevelObserver>.Instance.CurrentLevel )
		{
			HideEverything();
		}
	}
}
