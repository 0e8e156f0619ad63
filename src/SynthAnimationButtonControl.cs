using UnityEngine;

public class SynthAnimationButtonControl : MonoBehaviour
{
    public SimpleButton[] buttons;

    /// <summary>
    /// Force-turns off every SimpleButton listed in buttons.
    /// </summary>
    public void TurnOffAllButtons()
    {
        for (int i = 0; i < buttons.Length; ++i)
        {
            buttons[i].ForceTurnOff();
        }
    }

}
