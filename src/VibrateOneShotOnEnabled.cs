/*
 * Plays the chosen vibration each time this component becomes enabled.
 */
using UnityEngine;

public class VibrateOneShotOnEnabled : MonoBehaviour
{
    public VibrationType type = VibrationType.SMALL_QUICK_HOVER;
    public string description = string.Empty;
    private void OnEnable()
    {
        Vibration.Instance.PlayVibrationType(type);
    }
}
