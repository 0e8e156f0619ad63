/*
 * Moves a row of level objects one unit left or right on D-pad or arrow input, easing each object
 * toward its target and wrapping any that move past half the row's length to the other end. The
 * Command button loads the surround conveyor level select at any time.
 */
using UnityEngine;
using System.Collections;
using Gnog;

public class LevelSelectComputerUi : MonoBehaviour
{
    [SerializeField]
    private GameObject[] orderedLevels;
    private bool animating;
    [SerializeField]
    private float moveLerp = 0.1f;
    
	/// <summary>
	/// Shifts the back half of the row left by the row's length so the row sits around zero. With 5
	/// objects, indices 3 and 4 (greater than 2.5) move left by 5 units.
	/// </summary>
	private void DoStartingWrap()
	{
	    for (int i = 0; i < orderedLevels.Length; ++i)
	    {
	        if (i > orderedLevels.Length * 0.5f)
	        {
	            orderedLevels[i].transform.position -= orderedLevels.Length * Vector3.right;
	        }
	    }
	}
	
	/// <summary>
	/// Fixes every target one unit away, then lerps all objects toward their targets each frame.
	/// Once index 0 has arrived, it snaps all objects to their targets, wrapping any beyond plus or
	/// minus half the length, and clears animating.
	/// </summary>
	private IEnumerator StartMovement(bool left)
    {
        animating = true;
        Vector3[] dests = new Vector3[orderedLevels.Length];
        for (int i = 0; i < dests.Length; ++i)
        {
            dests[i] = orderedLevels[i].transform.position + Vector3.left * (left ? 1.0f : -1.0f);
        }

        while (animating)
        {
            for (int i = 0; i < dests.Length; ++i)
            {
                orderedLevels[i].transform.position = Vector3.Lerp(orderedLevels[i].transform.position, dests[i], moveLerp);
            }

            yield return null;

            // Only index 0 is checked. A squared distance under 0.00001 means about 0.003 units;
            // at a lerp factor of 0.1, one unit takes roughly 55 frames to get there.
            if (0.00001f > (orderedLevels[0].transform.position - dests[0]).sqrMagnitude)
            {
                // Verify we're reasonably close to our destination before wrapping around
                for (int i = 0; i < dests.Length; ++i)
                {
                    var pos = dests[i];
                    // With 5 objects, a target at x 3 exceeds 2.5 and wraps to -2.
                    if (orderedLevels.Length * 0.5f < pos.x)
                    {
                        pos.x -= orderedLevels.Length;
                    }
                    if (-orderedLevels.Length * 0.5f > pos.x)
                    {
                        pos.x += orderedLevels.Length;
                    }
                    orderedLevels[i].transform.position = pos;
                }
                animating = false;
            }        
        }
    }
	
	// Use this for initialization
	void Start()
	{
		DoStartingWrap();
	}
	
	// Update is called once per frame
	void Update()
	{
		// New input is ignored until the current move has snapped and cleared animating.
		if (!animating)
		{
			if (InControl.InputManager.ActiveDevice.DPadLeft.WasPressed || Input.GetKeyDown(KeyCode.LeftArrow))
			{
				StartCoroutine(StartMovement(true));
			}
			else if (InControl.InputManager.ActiveDevice.DPadRight.WasPressed || Input.GetKeyDown(KeyCode.RightArrow))
			{
				StartCoroutine(StartMovement(false));
			}
		}
		
        if (InControl.InputManager.ActiveDevice.Command.WasPressed)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("levelSelect-surroundConveyor");
        }
	}
}
