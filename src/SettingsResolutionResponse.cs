/*
 * Lets the player cycle through the display's distinct resolutions with arrow clicks or left/right
 * input. It shows the choice as WxH text and sets a dirty flag for another component to read and
 * clear. FillResolutions builds the list and must run before any text or choice lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsResolutionResponse : ISettingItem
{
	/// <summary>
	/// The left arrow collider steps back; any other collider, including none, steps forward.
	/// </summary>
	private void MsgClicked(Collider collider = null)
	{
		if(menuItem.IsSelected())
		{
			Click(ltArrowCollider == collider);
		}
	}

	public override bool IsDirty()
	{
		return isDirty;
	}

	public override void ClearDirty()
	{
		isDirty = false;
	}

	public override void LoadItemFromStorage()
	{
	}

	public override void SelectItem()
	{
	}

	public override void DeselectItem()
	{
	}

	public override void SaveItemToStorage()
	{
	}

	public void FillResolutions()
	{
		currResInd = 0;

		List<string> resos = new List<string>();
		List<Resolution> resol = new List<Resolution>();

		// Unity lists each size once per refresh rate, so only the first entry for each
		// width×height is kept.
		foreach(Resolution res in Screen.resolutions)
		{
			//skip duplicate sizes
			string resoString = "" + res.width + "x" + res.height;
			if(resos.Contains(resoString))
			{
				continue;
			}
			else
			{
				resol.Add(res);
				resos.Add(resoString);
			}
		}

		resolutions = new Resolution[resol.Count];
		for(int i = 0; i < resol.Count; ++i)
		{
			resolutions[i] = resol[i];

			// The index lands on the entry that matches the current window size and stays 0 if
			// none matches.
			if(resol[i].width == Screen.width)
			{
				if(resol[i].height == Screen.height)
				{
					currResInd = i;
				}
			}
		}
	}

	public void SetResolutionText()
	{
		string res = "" + resolutions[currResInd].width + "x" + resolutions[currResInd].height;
		resText.text = res;
	}

	void Click(bool left)
	{
		// The index wraps both ways: with 4 entries, left from 0 gives 3 and right from 3 gives 0.
		currResInd = currResInd + (left ? -1 : 1);
		if(0 > currResInd)// wrap
		{
			currResInd = resolutions.Length - 1;
		}
		else if(resolutions.Length <= currResInd)//wrap
		{
			currResInd = 0;
		}
		SetResolutionText();

		isDirty = true;
	}

	public Resolution GetChosenResolution()
	{
		return resolutions[currResInd];
	}

	void Start ()
	{
		menuItem = gameObject.GetComponent<PauseMenuItem>();

		FillResolutions();
		SetResolutionText();
	}

	void Update ()
	{
		if(menuItem.IsSelected())
		{
			// One step per press: both directions must be released before the next step.
			if(dirPressed)
			{
				if(!DigitalInputChecks.PressedLeft()
					&& !DigitalInputChecks.PressedRight())
				{
					dirPressed = false;
				}
			}
			else if(DigitalInputChecks.PressedLeft())
			{
				dirPressed = true;
				Click(true);
			}
			else if(DigitalInputChecks.PressedRight())
			{
				dirPressed = true;
				Click(false);
			}
		}
	}

	[SerializeField]
	private Collider ltArrowCollider;
	[SerializeField]
	private Collider rtArrowCollider;
	[SerializeField]
	private TextMesh resText;

	private Resolution[] resolutions;

	private int currResInd = 0;

	private PauseMenuItem menuItem = null;

	private bool dirPressed = false;

	private bool isDirty = false;
}
