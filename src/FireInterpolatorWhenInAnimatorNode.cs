/*
 * Sends the result interpolator to 1 while layer 0 of the animator is in the named state, and to 0
 * once it leaves. isOn makes each call happen only on a change.
 */
using UnityEngine;

public class FireInterpolatorWhenInAnimatorNode : MonoBehaviour
{
    [SerializeField]
    private Animator anim;



    [SerializeField]
    private string nodeName;



    [SerializeField]
    private float onLerp = 1f;

    [SerializeField]
    private float offLerp = 1f;


    [SerializeField]
    private Interpolator resultInterpolator;


    bool isOn = false;
    int param_name;

    void TurnOn()
    {
        isOn = true;
        resultInterpolator.GoTo(new SmoothingData(1f, onLerp), Smoothing.LowPass);
    }

    void TurnOff()
    {
        isOn = false;
        resultInterpolator.GoTo(new SmoothingData(0f, offLerp), Smoothing.LowPass);
    }

    void Start()
    {
        // This is compared with fullPathHash, so nodeName needs the full path including the layer
        // name, such as "Base Layer.Idle", not just the state name.
        param_name = Animator.StringToHash(nodeName);
    }

    void Update()
    {
        if (isOn)
        {
            if (param_name != anim.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                TurnOff();
            }
        }
        else
        {
            if (param_name == anim.GetCurrentAnimatorStateInfo(0).fullPathHash)
            {
                TurnOn();
            }
        }
    }
}
