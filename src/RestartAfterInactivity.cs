/*
 * Reloads the scene at build index 0 after the player has given no input for
 * inactiveSecondsBeforeRestart seconds. The input sources checked depend on the platform. The
 * level-start handler resets the timer and turns checking off while a TitleScreenMobile exists.
 * Elsewhere it starts the countdown as if input had already arrived.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartAfterInactivity : MonoBehaviour
{
	[SerializeField] private float inactiveSecondsBeforeRestart = 60f;
	/// <summary>
	/// Dead zones compared against absolute axis values, so stick drift or mouse jitter below them
	/// does not count as activity.
	/// </summary>
	[SerializeField] private float joystickThreshold = 0.05f;
	[SerializeField] private float mouseThreshold = 0.5f;
	private float lastActivityTime;
	private bool doChecking = true;
	private bool hasFirstInput;

	private bool hasInput;
	
	
	private void MsgGnogLevelStarts()
	{
		lastActivityTime = Time.time;

		var titleMob = FindObjectOfType<TitleScreenMobile>();
		if (titleMob) {
			doChecking = false;
			hasFirstInput = false;
		} else {
			doChecking = true;
			hasFirstInput = true;
		}
	}
	
	
	private bool JoystickHasInput()
	{
		return joystickThreshold < Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickX.Value) ||
			joystickThreshold < Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickY.Value);
	}

	private bool MouseHasInput()
	{
		return Input.anyKey ||
			mouseThreshold < Mathf.Abs(Input.GetAxis("mouse x")) ||
			mouseThreshold < Mathf.Abs(Input.GetAxis("mouse y"));
	}

	private bool TouchHasInput()
	{
		return 0 < Input.touchCount;
	}

	private bool VrWandHasInput()
	{
		return false;
	}


	void Start()
	{
		lastActivityTime = Time.time;

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogLevelStarts);
	}
	
	void Update()
	{
		if (!doChecking) {
			return;
		}

		hasInput = false;

		// Platforms without a case leave hasInput false, so once hasFirstInput is set the
		// countdown runs out regardless of activity.
		switch (Gnog.Utility.GetPlatformType())
		{
			case PlatformType.Mobile:
				hasInput |= TouchHasInput();
				break;

			case PlatformType.PlayStation:
				hasInput |= JoystickHasInput();
				break;

			case PlatformType.Standalone:
				hasInput |= JoystickHasInput() || MouseHasInput();
				break;
		}

		// Before any input the countdown is frozen, because lastActivityTime is refreshed only
		// when input arrives.
		if (!hasFirstInput && !hasInput) {
			return;
		}

		if (hasInput) {
			hasFirstInput = true;
			lastActivityTime = Time.time;

		} else if (Time.time - lastActivityTime > inactiveSecondsBeforeRestart) {			
				hasFirstInput = false;
				SceneManager.LoadSceneAsync(0);
		}
	}
}
