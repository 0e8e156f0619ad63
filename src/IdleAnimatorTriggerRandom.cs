using UnityEngine;

public class IdleAnimatorTriggerRandom : MonoBehaviour
{

  [SerializeField]
  private Animator animComp;

  [SerializeField]
  private string triggerName;

  [SerializeField]
  private float initialMinTime = 1.0f;

  [SerializeField]
  private float initialMaxTime = 5.0f;

  [SerializeField]
  private float minTime = 10.0f;

  [SerializeField]
  private float maxTime = 20.0f;

  private bool didInitial;
  private bool accumulating;
  private float elapsedTime;
  private float delay;

  /// <summary>
  /// Tied to the component Signal to stop playing back animations.
  /// </summary>
  void MsgGrabbedWidget( GameObject obj )
  {
    accumulating = false;
  }

  /// <summary>
  /// Tied to the component Signal to start playing back animations.
  /// </summary>
  void MsgReleasedWidget()
  {
    accumulating = true;
  }

  /// <summary>
  /// Set up the next delay time
  /// </summary>
  private void GetNextDelay()
  {
    // The first trigger comes after the short initial range, and later triggers use the longer
    // range.
    delay = didInitial ? Random.Range( minTime, maxTime ) : Random.Range( initialMinTime, initialMaxTime );
    didInitial = true;
  }

  /// <summary>
  /// Fire the animator trigger and schedule the next one.
  /// </summary>
  private void PlayAnimation()
  {
    animComp.SetTrigger( triggerName );
    elapsedTime = 0.0f;

    GetNextDelay();
  }

  private void UpdateAnimation()
  {
    if ( elapsedTime > delay )
    {
      PlayAnimation();
    }
  }

  #region MonoBehaviour Methods

  void Awake()
  {
    Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtGrabbedWidget );
    Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtReleasedWidget );
  }

  void Start()
  {
    accumulating = true;
    GetNextDelay();
  }

  void Update()
  {
    // Unlike IdleAnimation, grab messages are never ignored here.
    if( accumulating )
    {
      elapsedTime += Time.deltaTime;
    }

    UpdateAnimation();
  }

  #endregion

}
