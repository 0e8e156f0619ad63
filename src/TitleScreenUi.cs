/*
 * Fills the version and in-development labels from the scene's TitleScreenLabels, with the in-dev
 * label left empty when titleInDev is false. It then waits fadeInWait seconds and fades both in
 * over fadeInTime.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class TitleScreenUi : MonoBehaviour
{
	[SerializeField]
	Text versionText;
	[SerializeField]
	Text inDevText;

	[SerializeField]
	float fadeInWait = 1f;
	[SerializeField]
	float fadeInTime = 1.0f;

	IEnumerator Start()
	{
		TitleScreenLabels labels = Object.FindObjectOfType< TitleScreenLabels >();
		this.versionText.text = labels.titleScreenLabel;
		this.inDevText.text = (labels.titleInDev) ? labels.titleInDevStr : string.Empty;

		// A duration of 0 makes both labels transparent at once, before the wait begins.
		this.versionText.CrossFadeAlpha( 0.0f, 0f, false );
		this.inDevText.CrossFadeAlpha( 0.0f, 0f, false );

		yield return new WaitForSeconds( this.fadeInWait );
		this.versionText.CrossFadeAlpha( 1.0f, this.fadeInTime, false );
		this.inDevText.CrossFadeAlpha( 1.0f, this.fadeInTime, false );
	}
}
