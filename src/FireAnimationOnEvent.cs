/*
 * Plays a clip on the linked Animation component whenever the chosen EventManager event is pushed,
 * but only if the scene's facing controls report a matching side. Registration follows the enable
 * state, so a disabled component receives no events.
 */
using UnityEngine;

/// <summary>
/// Fire an animation when an EventManager event happens.
/// </summary>
public class FireAnimationOnEvent : MonoBehaviour {

    public Events eventName;

	[SerializeField] private Animation animationComponent;
	[SerializeField] private AnimationClip animClip;
    [SerializeField] private float blendFactor = 0.01f;
    [SerializeField] private FacingDirection onlyFireOnSide = FacingDirection.Both;
    [SerializeField] private bool destroyThisAfterFire = false;

    private GenericFacingControls facingObserver;

    /// <summary>
    /// Stops the same handler from being registered twice when Register is called both by hand and
    /// from OnEnable.
    /// </summary>
    private bool registered = false;
    public void Register()
    {
        if (!registered)
        {
            registered = true;
            EventManager.Register(eventName.ToString(), FireAnimation);
        }
    }
    public void Deregister()
    {
        if (registered)
        {
            registered = false;
            EventManager.Deregister(eventName.ToString(), FireAnimation);
        }
    }


    void FireAnimation(params object[] args)
    {
        // Front means the facing observer reports FacingCamera true, Back means false, and Both
        // passes either way.
        if ((facingObserver.FacingCamera 
            && (onlyFireOnSide == FacingDirection.Both || onlyFireOnSide == FacingDirection.Front)) 
            || (!facingObserver.FacingCamera && (onlyFireOnSide == FacingDirection.Both || onlyFireOnSide == FacingDirection.Back)))
        {
			animationComponent.Blend(animClip.name, blendFactor, 0f);
        }

        // This runs whether or not the clip played. Unity disables a component it destroys, so
        // OnDisable then deregisters the handler.
        if (destroyThisAfterFire)
        {
            Destroy(this);
        }
    }

    void OnEnable()
    {
        Register();
    }

    void Start()
    {
        facingObserver = FindObjectOfType(typeof(GenericFacingControls)) as GenericFacingControls;
        if (null == facingObserver)
        {
            Debug.LogError("FireAnimationOnEvent could not find FacingObserver!");
        }
    }

    void OnDisable()
    {
        Deregister();
    }
}
