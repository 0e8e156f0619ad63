/*
 * Moves a water surface between a bottom and a top marker and drives flooding particles and a
 * looping sound. Each frame, while a recent pump keeps pumpInterpolator above 0.01, its fading
 * value times pumpDist is added to lerpAmount and the flood checks are skipped. Otherwise flooding
 * starts once the intake valve interpolator rises above intakeThreshold and stops once it falls
 * below it. While flooding, the level grows by floodSpeed each frame up to maxLerp. The audio
 * volume follows audioVolInterpolator, which StartFlooding and StopFlooding ease toward maxVol or
 * zero.
 */
using UnityEngine;

public class SubWaterController : MonoBehaviour
{
    [SerializeField] Interpolator intakeValveInterpolator;
    [SerializeField] float intakeThreshold = 0.9f;
    [SerializeField] GameObject pumpObj;
    public float lerpAmount;
    [SerializeField] float minLerp;
    [SerializeField] float maxLerp;
    [SerializeField] ParticleSystem floodingParticles;
    [SerializeField] float floodSpeed;
    [SerializeField] Transform risingWaterXfm;
    [SerializeField] Transform xfmTopPos, xfmBotPos;
    [SerializeField] float turnOnLerp = 0.1f, turnOffLerp = 0.1f;
    [SerializeField] Interpolator audioVolInterpolator;
    [SerializeField] float maxVol = 1;
    [SerializeField] Interpolator pumpInterpolator;
    [SerializeField] float pumpLerp = 0.1f;
    [SerializeField] float pumpDist = 0.01f;
    bool flooding;

    AudioSource srcAudio;

    /// <summary>
    /// Only the configured pump object counts; messages naming any other object are ignored.
    /// </summary>
    void MsgPump(GameObject obj)
    {
        if (pumpObj == obj)
        {
            Pump();
        }
    }

    void StartFlooding()
    {
        flooding = true;
        floodingParticles.Play();
        audioVolInterpolator.GoTo(new SmoothingData(maxVol, turnOnLerp), Smoothing.LowPass);
    }

    void StopFlooding()
    {
        flooding = false;
        floodingParticles.Stop();
        audioVolInterpolator.GoTo(new SmoothingData(0, turnOffLerp), Smoothing.LowPass);
    }

    private void Pump()
    {
        // The value jumps to 1 and then decays toward 0 at pumpLerp, so each pump gives one burst
        // that fades.
        pumpInterpolator.Value = 1;
        pumpInterpolator.GoTo(new SmoothingData(0, pumpLerp), Smoothing.LowPass);
    }

    // Use this for initialization
    void Awake()
    {
        lerpAmount = minLerp;
        srcAudio = GetComponent<AudioSource>();
        // The sound plays silently from the start, so volume alone decides whether it is heard.
        srcAudio.volume = 0;
        srcAudio.Play();
        floodingParticles.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (0.01f < pumpInterpolator.Value)
        {
            lerpAmount += (pumpInterpolator.Value * pumpDist);
        }
        else
        {
            if (flooding)
            {
                // floodSpeed is added once per frame, not scaled by frame time.
                lerpAmount = Mathf.Min(lerpAmount + floodSpeed, maxLerp);
                if (intakeThreshold > intakeValveInterpolator.Value)
                {
                    StopFlooding();
                }
            }
            else
            {
                if (intakeThreshold < intakeValveInterpolator.Value)
                {
                    StartFlooding();
                }
            }
        }
        // Only the lower bound is enforced every frame; maxLerp caps only the flooding step.
        if (lerpAmount < minLerp) lerpAmount = minLerp;
        // A lerpAmount of 0 puts the water at the bottom marker, 1 at the top, and 0.5 halfway
        // between them.
        risingWaterXfm.position = xfmBotPos.position + ((xfmTopPos.position - xfmBotPos.position) * lerpAmount);
        srcAudio.volume = audioVolInterpolator.Value;
    }
}
