/*
 * Plays a looping clip whose volume follows how far the left stick is pushed, smoothed through an
 * assigned Interpolator. The clip comes from the scene's LevelMaster, and without one the
 * component removes itself. Stick input is ignored while a widget is grabbed or controls are
 * disabled.
 */
using UnityEngine;
using InControl;

public class CursorSynth : MonoBehaviour
{
	public AudioSource	srcAudio;
	public float		minvol = 0, maxvol = 1;
	public float		audioLerp = 0.1f;
	public float		movementThreshold = 0.1f;
	public Interpolator interpolator;

	bool cursorEnabled = true, grabbed = false;

	void MsgControlsDisabled(bool recenter)
	{
		cursorEnabled = false;
	}

	void MsgControlsEnabled()
	{
		cursorEnabled = true;
	}

    void MsgGrabbedWidget(GameObject obj)
    {
        grabbed = true;
    }

    void MsgReleasedWidget()
    {
        grabbed = false;
    }

    // Use this for initialization
    void Awake()
	{
		srcAudio.loop = true;
		srcAudio.volume = 0;
	}

	// Use this for initialization
	void Start()
	{
		bool hasClip = false;
		LevelMaster lm = FindObjectOfType<LevelMaster>();
		if (lm && lm.cursorSynthClip)
		{
			srcAudio.clip = lm.cursorSynthClip;
			srcAudio.Play();
			hasClip = true;
		}

		if (!hasClip)
		{
			Destroy(this);
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!grabbed && cursorEnabled)
		{
			float axisValueX = InputManager.ActiveDevice.LeftStickX;
			float axisValueY = InputManager.ActiveDevice.LeftStickY;

			// The larger axis magnitude drives the volume, so a diagonal push is no louder than a
			// straight one; anything under movementThreshold counts as rest.
			float valueMax = Mathf.Max(Mathf.Abs(axisValueX), Mathf.Abs(axisValueY));
			if (movementThreshold > valueMax)
			{
				valueMax = 0;
			}

			// Example: with minvol 0, maxvol 1 and the stick at 0.6, the target volume is 0.6.
			interpolator.GoTo(new SmoothingData(minvol + (valueMax * (maxvol - minvol)), audioLerp), Smoothing.LowPass);
		}

		srcAudio.volume = interpolator.Value;
	}
}
