/*
 * Tracks grab state for a wheel through widget messages. A grab only counts when it names
 * affordanceObj, which Start defaults to this game object. Any release message clears the state.
 * Update calls UpdateSpin each frame while grabbed. An Interpolator component must be present.
 */
using UnityEngine;
using InControl;
using Gnog;
using Gnog.Debug;

[RequireComponent(typeof(Interpolator))]
public class WheelJoystickAnimator : MonoBehaviour
{
    [SerializeField]
    private GameObject affordanceObj;
    [SerializeField]
    private Interpolator interpolator;

    private bool spinning;
    private Vector3 prevDir;

    private void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == affordanceObj) Grab();
    }

    private void MsgReleasedWidget()
    {
        Release();
    }

    private void Grab()
    {
        spinning = true;
    }

    private void Release()
    {
        spinning = false;
    }

    private void UpdateSpin()
    {
    }

    private void Start()
    {
        if (null == affordanceObj) affordanceObj = this.gameObject;
    }

    private void Update()
    {
        if (spinning) UpdateSpin();
    }
}
