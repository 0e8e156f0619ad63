using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class LevelMaster : MonoBehaviour
{
    public string thisLevelName = string.Empty;
    public string nextLevelName = string.Empty;
    public GameLevel thisLevel;
    public GameLevel nextLevel;
    public List<GameObject> backPanelObjs = new List<GameObject>();
    public bool canPause = false;
    public Camera levelCamera;
    public RuntimeAnimatorController cursorController;
    public Color[] cursorColours;
    public AudioClip cursorSynthClip;
    public AudioMixer amxLevelMixer;
    public AudioMixerSnapshot amxSnapSilent;
    public AudioMixerSnapshot amxSnapNormal;
    public string masterVolParamName;
    public float startAudioFadeInTime = 1f;
    public float vrHeadOffset = -100;

    [SerializeField]
    private ArSceneSetup arSetup;

    private bool wasActivatedOnce = false;
    private bool m_levelHasStarted = false;
    public bool LevelHasStarted
    {
        get { return m_levelHasStarted; }
        private set { m_levelHasStarted = value; }
    }

    /// <summary>
    /// Runs at most once per object; later activation messages are ignored. A disabled component
    /// still sets the flag without updating the current level.
    /// </summary>
    void MsgGnogLevelActivated(string levelName)
    {
        if (wasActivatedOnce)
            return;
        if (enabled)
        {
            GameLevelObserver.Instance.CurrentLevel = thisLevel;
            Resources.UnloadUnusedAssets();
        }
        wasActivatedOnce = true;
    }

    private void MsgGnogLevelStarts()
    {
        LevelHasStarted = true;
    }

    void MsgUnpause()
    {
        AdjustAudioLevels();
    }

    private bool GroupIsChild(AudioMixerGroup childGroup, AudioMixerGroup potentialParent)
    {
        // FindMatchingGroups matches by path, so any group whose name matches the parent's is
        // treated as under it; the child test then compares names only.
        AudioMixerGroup[] matchingChildren = amxLevelMixer.FindMatchingGroups(potentialParent.name);
        foreach (var matchingChild in matchingChildren)
        {
            if (matchingChild.name == childGroup.name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects every mixer group except those matched under "SfxRoot". If no group has that name,
    /// no group is excluded.
    /// </summary>
    private void CheckMixerChannels()
    {
        if (!amxLevelMixer)
            return; // noone cares whatever
        AudioMixerGroup[] allGroups = amxLevelMixer.FindMatchingGroups("/");
        List<AudioMixerGroup> foundParents = new List<AudioMixerGroup>();

        // find sfx root and do not include children
        AudioMixerGroup sfxGroup = null;
        foreach (var asg in allGroups)
        {
            if ("SfxRoot" == asg.name)
            {
                sfxGroup = asg;
                break;
            }
        }
        foreach (var asg in allGroups)
        {
            if (sfxGroup != null && GroupIsChild(asg, sfxGroup))
                continue;
            foundParents.Add(asg);
        }
    }

    /// <summary>
    /// Pushes the saved music and sfx volumes, mapped to decibels, into the mixer's exposed
    /// "MusicRootVol" and "SfxRootVol" parameters. This is called again on unpause so changes made
    /// in the pause menu take effect.
    /// </summary>
    public void AdjustAudioLevels()
    {
        if (!amxLevelMixer)
            return;

        // update audio settings using game settings
        GameSettings gs = FindObjectOfType<GameSettings>();

        float fCurVol = 0;
        fCurVol = GameSettings.MapVolToDecibels(gs.settingMusicVolLevel);
        amxLevelMixer.SetFloat("MusicRootVol", fCurVol);

        fCurVol = GameSettings.MapVolToDecibels(gs.settingSfxVolLevel);
        amxLevelMixer.SetFloat("SfxRootVol", fCurVol);
    }

    /// <summary>
    /// Awake silences the mixer before any Start runs. Start then fades it back in, so the level
    /// never opens with a burst of sound.
    /// </summary>
    void Awake()
    {
        // check for input manager, slap it in if needed
        InControl.InControlManager inmgr = FindObjectOfType<InControl.InControlManager>();
        if (null == inmgr)
        {
            // Spawns the "Meta" prefab when no InControlManager exists. Meta.Instance is read
            // below, so this must come first.
            GameObject dankmeme = Instantiate(Resources.Load("Meta", typeof(GameObject)) as GameObject, Vector3.zero, Quaternion.identity);
        }

        // start of everything, mute audio
        if (null != amxSnapSilent)
            amxSnapSilent.TransitionTo(0.0f);

        // check for the need to force back panels
        if (Meta.Instance.forceBackPanels)
        {
            // set all the back panels to be enabled
            foreach (GameObject go in backPanelObjs)
            {
                go.SetActive(true);
            }
        }

        // add send message components for thing
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogLevelActivated);
        // Registers for the level events so the Msg handlers above receive them.
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogLevelStarts);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);

    }

    /// <summary>
    /// Start fades the audio in over startAudioFadeInTime seconds and then applies the user's
    /// volume settings.
    /// </summary>
    IEnumerator Start()
    {
        // unmute audio, its time
        if (null != amxSnapNormal)
            amxSnapNormal.TransitionTo(startAudioFadeInTime);

        // turn on any vr colliders so that the cursor is interactive
        VrCursorDepthCheck.CheckVrDepthColliders();

        CheckMixerChannels();

        AdjustAudioLevels();

        yield break;
    }
}
