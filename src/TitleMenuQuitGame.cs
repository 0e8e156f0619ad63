/*
 * Forwards a button press to the title screen's quit action, if one exists.
 */
using UnityEngine;

public class TitleMenuQuitGame : MonoBehaviour, IMenuResponse
{
	public void PressButton()
	{
		TitleScreenMenu titleMenu = FindObjectOfType<TitleScreenMenu>();
		if(titleMenu)
		{
			titleMenu.PressQuit();
		}
	}
}
