/*
 * Each frame while its own page is showing, copies the gamma slider's current value into the
 * brightness amount of the first GammaControl found at Start. Start also spaces the page's menu
 * items vertically.
 */
using UnityEngine;
using UnityEngine.UI;
using Languages = SmartLocalization.LanguageManager;

public class DebugMenuPage : MonoBehaviour
{
    [SerializeField]
    PauseMenuItemSlider gammaSlider;

    [SerializeField]
    PauseMenuItem backItem;

    GammaControl gamma;
    PauseMenuPage thisPage;

    // Use this for initialization
    private void Start()
    {
        gamma = FindObjectOfType<GammaControl>();
        thisPage = GetComponent<PauseMenuPage>();
        PauseMenuPage page = GetComponent<PauseMenuPage>();
        page.DistributeMenuItemsVertically();
    }

    // Update is called once per frame
    private void Update()
    {
        // The gamma check skips the copy when no GammaControl existed at Start, so the page still
        // works without one.
        if (thisPage.IsOnThisPage() && gamma)
        {
            float val = (float)(gammaSlider.currentValue);
            gamma.brightnessAmount = val;
        }
    }
}
