/*
 * On every platform except PlayStation, removes the PlayStation-only credits section from the
 * garage outro. On wake-up it moves the after-credits anchor to where that section sat and
 * destroys the section. It then points the three clip references behind the credits at the other
 * clip, so the animation, music fade and completion callback all follow that one clip.
 */
using UnityEngine;

public class GarageOutro : MonoBehaviour
{
	public FireInterpolatorOnAnimationComp animComp;
	public FireAnimationOnInterpolator[] buttonFireAnims;
	public FireAnimationOnInterpolator allButtonFireAnim;
	public Animation animIntroGnog;
	public Animation animBgGnogs;
	public Animation animGarageHead;
	public Interpolator startCreditsInterp;
	public Interpolator creditsFadeAudio;
	public Interpolator creditsComplete;
	public Transform xfmSam;
	public Transform xfmEvvidor;

    [SerializeField]
    private Transform xfmSonyPosition;
    [SerializeField]
    private Transform xfmAfterSonyCredits;
    [SerializeField]
    private FireAnimationOnInterpolator fireAnim;
    [SerializeField]
    private AnimationClip nonSonyClip;
    [SerializeField]
    private FireInterpolatorOnAnimationComp creditMusicFade;
    [SerializeField]
    private FireInterpolatorOnAnimationComplete creditComplete;

    private void DestroySonyCredits()
    {
        xfmAfterSonyCredits.position = xfmSonyPosition.position;

        Destroy(xfmSonyPosition.gameObject);
        // Index 0 of each clip list must exist, and only that first entry is retargeted.
        fireAnim.allClips[0].animationClip = nonSonyClip;
        creditMusicFade.animations[0].animClip = nonSonyClip;
        creditComplete.animClip = nonSonyClip;
    }

    private void Awake()
    {
        if (!Gnog.Utility.IsPlayStation())
            DestroySonyCredits();
    }
}
