/*
 * Drives the sub's back-light colour and its front-light animation from the buoy's position and
 * two completion interpolators. Update polls buoy.InPosition() every frame and compares it with
 * isInPosition, so BuoyEntersPosition and BuoyLeavesPosition run only on a change; those ease
 * backLightInterpolator to 1 or 0 and play a sound tag. The coin and gem flags latch once their
 * interpolators read exactly 1. After both are set, the colour target moves from red to blue, and
 * entering or leaving also blends the matching front red/blue clip. The shared material colour is
 * a lerp from blank to that target by the back-light value.
 */
using UnityEngine;

public class SubLights : MonoBehaviour 
{
    //------------------------------Animations-------------------------------------------------------
    public Animation animComp;
    public AnimationClip backBlankToRed, backBlankToBlue, backRedToBlank, backBlueToBlank;
    public AnimationClip frontRedToBlue, frontBlueToRed;

	//------------------------------Shader Stuff-------------------------------------------------------
	[SerializeField] private Color clrBlank;
	[SerializeField] private Color clrRed;
	[SerializeField] private Color clrBlue;
    [SerializeField]
    private Interpolator backLightInterpolator;
	[SerializeField]
	private AnimateSharedMaterialColour clrThing;
    //------------------------------Sub-------------------------------------------------------
    public SubBuoy buoy;

    //------------------------------Allocations (Clock Items)-------------------------------------------------------
    [SerializeField]
    private Interpolator coinFinished, gemFinished; 

    //------------------------------Sounds-------------------------------------------------------
    public string lightsOnTag, lightsOffTag, lightsFizzleTag;
    public VibrationType vibrationType;

    //------------------------------Other Stuff-------------------------------------------------------
    private bool isInPosition = false;
    /// <summary>
    /// Nothing in this class sets these back to false, so once both latch the lights stay in blue
    /// mode.
    /// </summary>
    private bool coinComplete = false, gemComplete = false;
    //=============================================================================================================================================
    //Functions
    //=============================================================================================================================================
    private void BuoyEntersPosition()
    {
        isInPosition = true;
        // Eases the back light toward full with smoothing 0.1; Update turns this value into the
        // colour lerp.
        backLightInterpolator.GoTo(new SmoothingData(1f, 0.1f), Smoothing.LowPass);
        if(coinComplete && gemComplete){
            // Rewinding to 0 and forcing speed 1 makes the clip play from its start on each entry,
            // even if it played before.
            animComp[frontRedToBlue.name].normalizedTime = 0f;
            animComp[frontRedToBlue.name].speed = 1f;
            // Blend to weight 1 over 0 seconds takes the clip to full weight at once.
            animComp.Blend(frontRedToBlue.name, 1f, 0f);
        }
        // DontRequireReceiver keeps SendMessage from raising an error when no component handles
        // MsgPlayOneSound.
        gameObject.SendMessage("MsgPlayOneSound", lightsOnTag, SendMessageOptions.DontRequireReceiver);
        // Vibration plays only on entering; leaving has no vibration.
        Vibration.Instance.PlayVibrationType(vibrationType);
    }

    //=============================================================================================================================================
    private void BuoyLeavesPosition()
    {
        isInPosition = false;
        backLightInterpolator.GoTo(new SmoothingData(0f, 0.1f), Smoothing.LowPass);
        if(coinComplete && gemComplete){
            animComp[frontBlueToRed.name].normalizedTime = 0f;
            animComp[frontBlueToRed.name].speed = 1f;
            animComp.Blend(frontBlueToRed.name, 1f, 0f);
        }
        gameObject.SendMessage("MsgPlayOneSound", lightsOffTag, SendMessageOptions.DontRequireReceiver);

    }
    //=============================================================================================================================================
    
    private void CoinFinished()
    {
        coinComplete = true;
    }
    private void GemFinished()
    {
        gemComplete = true;
    }
    //=============================================================================================================================================
    // Built-In Methods
    //=============================================================================================================================================
    private void Start()
    {

    }

    private void Update()
    {
    	// isInPosition holds the last known state, so each transition fires one handler and then
    	// stops until the buoy changes again.
    	if(buoy.InPosition() && isInPosition == false){
            BuoyEntersPosition();
        }
        else if(!buoy.InPosition() && isInPosition == true){
            BuoyLeavesPosition();
        }

        // The test is exact float equality, so the flag sets only once the interpolator reaches
        // exactly 1f.
        if(!coinComplete && coinFinished.Value == 1f){
            CoinFinished();
        }

        if(!gemComplete && gemFinished.Value == 1f){
            GemFinished();
        }

        Color c = clrRed;
        if(coinComplete && gemComplete)
        {
            c = clrBlue;
        }
		// With backLight at 0.5 and the red target, the colour is halfway between clrBlank and
		// clrRed; at 0 it is pure blank.
		clrThing.colour = Color.Lerp(clrBlank, c, backLightInterpolator.Value);
	}
}
