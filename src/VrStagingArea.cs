/*
 * Runs a staging scene that makes sure a Meta object exists, then moves on to the next level. In
 * Awake, SkipStagingArea's result can load the next level at once. Otherwise Start shows the
 * initialise object and waits in WaitForVr until VR is enabled. It then lays out the localised
 * press-X prompt and waits for a button. Finally it plays the camera clip and loads the next level
 * when the clip ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class VrStagingArea : MonoBehaviour
{
    /// <summary>
    /// Set once WaitForVr returns; the button wait inside WaitForVr runs only while this is still
    /// false.
    /// </summary>
    private bool _ready = false;
    [SerializeField] private GameLevel startLevel;
    [SerializeField] private GameObject pfbMeta;
    [SerializeField] private GameObject environmentObj;
    [SerializeField] private GameObject initialiseObj;
    [SerializeField] private GameObject waitingObj;
    /// <summary>
    /// Extra world-space x offset that LocalisePressX adds when it places the button icon.
    /// </summary>
    [SerializeField] private float weeOffset = 0.05f;
    [SerializeField] private Animation camAnimComp;
    [SerializeField] private AnimationClip clipToLogos;
    [SerializeField] private TextMesh txtPressX;
    [SerializeField] private Transform xfmXQuad;
    [SerializeField] private Transform xfmCircleQuad;
    private string localisedPressX;
    bool hasGoodTracking = false;

    // Accessor.
    public bool Ready
    {
        get
        {
            return this._ready;
        }
        private set
        {
            this._ready = value;
        }
    }

    bool SkipStagingArea()
    {
        GnogVrManager man = FindObjectOfType<GnogVrManager>();
        bool skip = false;
        skip = true;
        return skip;
    }

    /// <summary>
    /// When startLevel is eNone, the next scene in build order loads; otherwise the level's scene
    /// name is looked up. The staging object is destroyed afterwards.
    /// </summary>
    void GoToNextLevel()
    {
        if (GameLevel.eNone == this.startLevel)
        {
            SceneManager.LoadScene(this.gameObject.scene.buildIndex + 1);
        }
        else
        {
            string levelName = Gnog.Utility.GameLevelToLevelName(this.startLevel);
            SceneManager.LoadScene(levelName);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// The localised prompt has an 888 placeholder where the button icon goes, and the text must
    /// contain it or Substring throws. The placeholder is shown as four spaces, and the font
    /// advances of the characters before it are summed. The icon (circle quad for Japanese, X quad
    /// otherwise) is then moved that far along. For example, advances summing to 120 with
    /// characterSize 0.1 give 0.12 units.
    /// </summary>
    IEnumerator LocalisePressX()
    {
        GnogTextLanguage txtLoc = this.txtPressX.GetComponent<GnogTextLanguage>();
        txtLoc.suppressStartSetText = true;
        txtLoc.SetText();
        this.localisedPressX = this.txtPressX.text;
        this.txtPressX.text = this.localisedPressX.Replace("888", "    ");
        Transform xfmChosen = this.transform;
        GnogLanguages gl = GnogLocalisation.GetCurrentGnogLanguage();
        if (GnogLanguages.Japanese == gl)
        {
            xfmChosen = this.xfmCircleQuad;
            this.xfmXQuad.gameObject.SetActive(false);
        }
        else
        {
            xfmChosen = this.xfmXQuad;
            this.xfmCircleQuad.gameObject.SetActive(false);
        }
        string strLeftOfReducted = this.localisedPressX.Substring(0, this.localisedPressX.IndexOf("888"));
        float prefixSize = 0f;
        float totalAdvance = 0f;
        foreach (char c in strLeftOfReducted)
        {
            CharacterInfo ci;
            if (this.txtPressX.font.GetCharacterInfo(c, out ci, this.txtPressX.fontSize, this.txtPressX.fontStyle))
            {
                totalAdvance += ci.advance;
            }
        }
        prefixSize = totalAdvance * this.txtPressX.characterSize * 0.01f;

        float totalSize = this.txtPressX.GetComponent<Renderer>().bounds.size.x;
        // The left edge is found as the text position minus half the rendered width, and the
        // prefix width and weeOffset are added from there.
        xfmChosen.transform.position = this.txtPressX.transform.position + new Vector3(-0.5f * totalSize + prefixSize + this.weeOffset, 0, 0);
        yield break;
    }

    void CheckForGoodTracking()
    {
        if (this.hasGoodTracking)
            return;
    }

    /// <summary>
    /// Loops once per frame until VR is enabled; in the editor, an action or cancel press leaves
    /// the loop early so a session without VR can continue.
    /// </summary>
    IEnumerator WaitForVr()
    {
        // First deal with VR if present.
        while (false == Gnog.Utility.GetVrEnabled())
        {
            CheckForGoodTracking();
            // HACK: If we are in a level without VR because the player does not have it, they cannot enable it.
            // This prevents them from being trapped.
            if (Application.isEditor)
            {
                if (JoystickControls.ActionButton.WasPressed || JoystickControls.CancelButton.WasPressed)
                {
                    break;
                }
            }

            yield return null;
        }
        yield return this.StartCoroutine(LocalisePressX());
        this.initialiseObj.SetActive(false);
        this.waitingObj.SetActive(true);

        // Wait for a button press. Ignore buttons if skipping.
        if (this.Ready == false)
        {
            // Ends on any controller button, a left or right mouse click, or when VR is turned off
            // while waiting.
            while (true)
            {
                if (InControl.InputManager.ActiveDevice.AnyButtonWasPressed ||
                    Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    // Clicked a button continue.
                    break;
                }
                if (!Gnog.Utility.GetVrEnabled())
                {
                    break;
                }
                CheckForGoodTracking();
                yield return null; //Wait until a button press is registered
            }
        }
    }

    void Awake()
    {
        this.initialiseObj.SetActive(false);
        this.waitingObj.SetActive(false);

        // Make sure there is a meta object.
        Meta mt = GameObject.FindObjectOfType<Meta>();
        if (mt)
        {
            // Already got one.
        }
        else
        {
            GameObject meta = GameObject.Instantiate(this.pfbMeta, Vector3.zero, Quaternion.identity);
        }

        if (this.SkipStagingArea())
        {
            this.GoToNextLevel();
        }
    }

    IEnumerator Start()
    {
        yield return null;
        this.initialiseObj.SetActive(true);
        this.waitingObj.SetActive(false);
        yield return StartCoroutine(this.WaitForVr());
        this.Ready = true;

        // Play animation and listen for any inputs.
        this.camAnimComp.Blend(this.clipToLogos.name, 1f, 0f);
        // The clip is blended to full weight with no fade, then polled each frame until it stops,
        // and only then is the next level loaded.
        while (this.camAnimComp.IsPlaying(this.clipToLogos.name))
        {
            yield return null;
        }
        this.GoToNextLevel();
    }
}
