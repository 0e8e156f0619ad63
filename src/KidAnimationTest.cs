using UnityEngine;

public class KidAnimationTest : MonoBehaviour
{
    public Animator kidAnimator;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // These trigger names must match the Animator's parameters exactly, including the
            // spaces.
            kidAnimator.SetTrigger("lt 90");
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            kidAnimator.SetTrigger("rt 90");
        }
    }
}
