/*
 * Turns an interpolator on or off depending on which way a head faces, reading FacingCamera as
 * front and anything else as back. Start seeds both facing fields from the current state, and
 * turns on only if that already matches desiredDirection. Update then acts only when the facing
 * changes between frames. A flip into the desired direction sends the interpolator to 1, a flip
 * away sends it to 0, and frames with no change leave it alone.
 */
using UnityEngine;

public class FireInterpolatorOnHeadFacing : MonoBehaviour
{
    [SerializeField]
    private GenericFacingControls watchedHead;

    [SerializeField]
    private FacingDirection desiredDirection;


    [SerializeField]
    private float onLerp = 1f;

    [SerializeField]
    private float offLerp = 1f;


    public Interpolator interpolator;

    FacingDirection prevFacing;
    FacingDirection currFacing;


    void TurnOn()
    {
        interpolator.GoTo(new SmoothingData(1f, onLerp), Smoothing.LowPass);
    }

    void TurnOff()
    {
        interpolator.GoTo(new SmoothingData(0f, offLerp), Smoothing.LowPass);
    }

    void Start()
    {
        if (watchedHead.FacingCamera)
        {
            prevFacing = FacingDirection.Front;
            currFacing = FacingDirection.Front;
        }
        else
        {
            prevFacing = FacingDirection.Back;
            currFacing = FacingDirection.Back;
        }

        if (currFacing == desiredDirection)
        {
            TurnOn();

        }
    }

	void Update()
    {
        if (watchedHead.FacingCamera)
        {
            currFacing = FacingDirection.Front;
        }
        else
        {
            currFacing = FacingDirection.Back;
        }


        // Only the two real transitions reach a call; Front to Front and Back to Back fall through
        // with no effect.
        if (prevFacing == FacingDirection.Front)
        {
            if ( currFacing == FacingDirection.Back)
            {
                // went from front to back, refire if should
                if (desiredDirection == FacingDirection.Back )
                {
                    TurnOn();
                }
                else
                {
                    TurnOff();
                }
            }
        }
        else if (currFacing == FacingDirection.Front)
        {
            // went from back to front
            if (FacingDirection.Front == desiredDirection)
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }




        // Must come last, so the next frame compares against this frame's facing.
        prevFacing = currFacing;
	}
}
