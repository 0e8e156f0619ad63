/*
 * Lays out a settings page as two columns centred on this object. Left-hand elements are aligned
 * to one edge of the left column. Right-hand transforms, taken in groups of three, are moved so
 * their right ends line up, with column widths measured from renderer bounds. A language change
 * only sets a flag. Start waits one frame, then runs the standalone layout pass and registers for
 * the language-change event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingsMenuTextSpacer : MonoBehaviour
{
	private void MsgChangeLanguage()
	{
		doUpdate = true;
	}

	void RepositionPs4()
	{
		float maxElementWidth = 0f; //string we can't push, fixed by format
		float maxPointWidth = 0f;

		float nextW = 0f;
		foreach(Transform centreT in ltElements)
		{
			nextW = centreT.GetComponent<Renderer>().bounds.size.x;
			if(nextW > maxElementWidth)
			{
				maxElementWidth = nextW;
			}
		}

		// rtPoints is read in triples (left, middle, right), and the loop bound skips any
		// incomplete trailing triple: 7 entries give triples at indices 0 and 3 only.
		Transform leftT; //left spacing element

		//3 items per set in list
		for(int i = 0; i < (rtPoints.Count - 2); i += 3)
		{
			float thisLeft = 0f;
			float thisRight = 0f;

			leftT = rtPoints[i];

			Renderer rend = leftT.GetComponent<Renderer>();
			Renderer rArRend = rtPoints[i+1].GetComponent<Renderer>();

			// With a renderer on the first element, the width is the middle element's width plus
			// twice the offset-plus-first-width; otherwise it is the distance between the first
			// and third positions.
			if(rend)
			{
				thisLeft = rArRend.bounds.size.x + 2f*(weeArrowOffset + rend.bounds.size.x);
			}
			else
			{
				thisRight = rtPoints[i].position.x;
				thisLeft = rtPoints[i+2].position.x;
			}
			float thisWidth = thisLeft - thisRight;
			if(thisWidth > maxPointWidth)
			{
				maxPointWidth = thisWidth;
			}
		}

		bool isArabic = (GnogLanguages.Arabic == GnogLocalisation.GetCurrentGnogLanguage());

		// Example: an element width of 3, centreSpace 0.5 and a point width of 2.5 give a total of
		// 6, so the block spans 3 units either side of this transform.
		float totalWidth = maxElementWidth + centreSpace + maxPointWidth;
		float startX = transform.position.x - 0.5f*totalWidth;

		//move each element on the right set side of centre

		//left side item - elements
		foreach(Transform ltspacetf in ltElements)
		{
			Vector3 newPos = ltspacetf.position;
			// Arabic right-aligns the left elements against the column's inner edge; other
			// languages left-align them at startX.
			if(isArabic)
			{
				newPos.x = startX + maxElementWidth - ltspacetf.GetComponent<Renderer>().bounds.size.x*0.5f;
			}
			else
			{
				newPos.x = startX + ltspacetf.GetComponent<Renderer>().bounds.size.x*0.5f;
			}
			ltspacetf.position = newPos;
		}
		//right side item - points, where RIGHT should align
		for(int i = 0; i < (rtPoints.Count - 2); i += 3)
		{
			// Every right end is aligned to startX + totalWidth; the third element's renderer
			// decides whether the others are offset leftward by widths or stacked at that edge.
			Vector3 newPos = rtPoints[i+2].position;
			newPos.x = startX + totalWidth;
			Renderer rArRend = rtPoints[i+2].GetComponent<Renderer>();
			if(rArRend)
			{
				newPos.x -= rArRend.bounds.size.x*0.5f;
			}
			rtPoints[i+2].position = newPos;

			newPos = rtPoints[i+1].position;
			newPos.x = startX + totalWidth;
			if(rArRend)
			{
				newPos.x -= rArRend.bounds.size.x + weeArrowOffset + rtPoints[i+1].GetComponent<Renderer>().bounds.size.x*0.5f;
			}
			rtPoints[i+1].position = newPos;

			newPos = rtPoints[i].position;
			newPos.x = startX + totalWidth;
			if(rArRend)
			{
				newPos.x -= rArRend.bounds.size.x + 2f*weeArrowOffset + rtPoints[i+1].GetComponent<Renderer>().bounds.size.x;
			}
			else
			{
				// Without that renderer, the first element sits one middle-element width to the
				// left of the third.
				newPos.x = rtPoints[i+2].position.x - rtPoints[i+1].GetComponent<Renderer>().bounds.size.x;
			}
			rtPoints[i].position = newPos;

			// Only triples with no renderer on the third element have a pillbox to recentre.
			if(rArRend)
			{
				continue;
			}

			//shift visual
			float newL = rtPoints[i].position.x;
			float newR = rtPoints[i+2].position.x;

			Transform pillbox = null;
			Transform centreSphere = null;
			// Expects a sibling named Cube under the first element's parent; it is centred between
			// the first and third elements.
			foreach(Transform t in rtPoints[i].parent)
			{
				if("Cube" == t.name)
				{
					pillbox = t;
				}

				if("Sphere" == t.name)
				{
					centreSphere = t;
				}
			}
			//old center
			Vector3 cColPos = pillbox.position;
			newPos = pillbox.position;
			newPos.x = newL + 0.5f*(newR - newL);
			pillbox.position = newPos;
			//calc change
			float moveX = (newPos - cColPos).x;//based on final
		}
		doUpdate = false;
	}

	void RepositionStandalone()
	{
	}

	IEnumerator Start()
	{
		yield return null;

		//Standalone text fix
		RepositionStandalone();

		// Registers for the language-change event; MsgChangeLanguage only sets doUpdate.
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtChangeLanguage);
	}

	private void LateUpdate()
	{
	}

	[SerializeField]
	private TextMesh txtMusicVol = null;
	[SerializeField]
	private Transform xfmMusicSlider = null;

	[SerializeField]
	private TextMesh txtSfxVol = null;
	[SerializeField]
	private Transform xfmSfxSlider = null;

	[SerializeField]
	private TextMesh txtLang = null;
	[SerializeField]
	private TextMesh txtLangName = null;
	[SerializeField]
	private Transform xfmLtLangArrow = null;
	[SerializeField]
	private Transform xfmRtLangArrow = null;

	//helper
	bool doUpdate;
	//visual fudging
	[SerializeField]
	private float weeArrowOffset = .05f;
	//visual fudging - PS4 only
	[SerializeField]
	private float centreSpace = .5f;

	//lists of visual elements to weight - PS4 only
	[SerializeField]
	private List<Transform> ltElements = new List<Transform>();
	[SerializeField]
	private List<Transform> rtPoints = new List<Transform>();
}
