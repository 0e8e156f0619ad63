/*
 * Collects string constants shared across the game: define and command names, preference keys,
 * cursor animator names, mixer group names, level names, tags and name prefixes. Two small
 * serializable classes at the end group menu sounds and a blended animation setting so they can be
 * edited in the inspector.
 */
using System;
using UnityEngine;

public class GlobalStrings {

	// globals

	public const string DEF_ENABLE_AR = "ENABLE_AR";
	public const string DEF_GOG_BUILD = "GOG_BUILD";
	public const string DEF_OCULUS_BUILD = "OCULUS";
	public const string DEF_STEAM_BUILD = "STEAM_BUILD";
	public const string DEF_CLOUDSAVE_BUILD = "CLOUDSAVE_BUILD";
	public const string DEF_NO_STEAMWORKS = "DISABLESTEAMWORKS";

	public const string CMD_EYEGAZE = "eyegaze";
	public const string CMD_LAUNCH_VR = "launchvr";
	
	// prefs

	public const string PREF_STRING_JOYSTICK_SENSITIVITY = "PREF_JOYSTICK_SENSITIVITY";
    public const string PREF_STRING_VOL_MUSIC = "PREF_STRING_VOL_MUSIC";
    public const string PREF_STRING_VOL_SFX = "PREF_STRING_VOL_SFX";
	public const string PREF_STRING_GAMMA = "PREF_STRING_GAMMA";
	public const string PREF_STRING_LANGUAGE = "PREF_STRING_LANGUAGE";
	
	// cursor things

	public const string CURSOR_DO_INTRO = "doIntro";

	public const string CURSOR_GENERIC_HOVER = "Hovering-Generic";

	public const string CURSOR_GRABBED_NOTHING = "grabbedNothing";
	
	public const string CURSOR_ANIMATOR_IDLE_STATE_NAME = "MouseGroup-Idle";

	public const string CURSOR_SORTING_LAYER_NAME = "Cursor";

	// prefabs

	public const string PFB_META_NAME = @"Meta";

	// audio

	public const string AMX_MIXER_MASTER = @"masterMixer";
	public const string AMX_CURSOR_CHANNEL = @"Master/Cursor";

	// gnoggin

	public const string AMX_GNOG_FACE_CHANNEL = @"Face";
	public const string AMX_GNOG_BACK_CHANNEL = @"Inside";
	public const string AMX_GNOG_OMNI_CHANNEL = @"Omni";

	// levels

	public const string LVL_NAME_OVERGNOGGIN = @"0-overgnog";
	public const string LVL_NAME_VR_STAGING_AREA = "VrStagingArea";
	public const string LVL_NAME_COMPANY_LOGOS = @"companyLogos";
	public const string LVL_NAME_TITLESCREEN_BASIC = @"titleScreen-standard";
    public const string LVL_NAME_TITLESCREEN_MOBILE = @"titleScreen-mobile";

    public const string LVL_NAME_CURSOR = @"Cursor";
	public const string LVL_NAME_SAVELOADICON = @"SaveLoadIcon";

    public const string LVL_NAME_PAUSE = @"pauseMenu-standard";
	public const string LVL_PAUSE_DEMO_NAME = "PauseMenu-PsvrDemo";

	public const string LVL_NAME_INTRO_GARAGE = @"introGarage-final";

	public const string LVL_LEVELSELECT_WAITING_NAME = @"levelSelect-waitingRoom";

	public const string LVL_NAME_LVLSEL = @"levelSelect-carousel";
	public const string LVL_NAME_CANDY = @"candy";
	public const string LVL_NAME_ELEVATOR = @"elevator";
	public const string LVL_NAME_FOREST_CABIN = @"forestCabin";
	public const string LVL_NAME_FOREST_LOG = @"forestLog";
	public const string LVL_NAME_FOREST_DEER = @"forestDeer";
	public const string LVL_NAME_NIGHT_BEDROOM = @"nightBedroom";
	public const string LVL_NAME_SCIENCE = @"scienceLab";
	public const string LVL_NAME_SHUTTLE = @"spaceShuttle";
	public const string LVL_NAME_WATER_SUBMARINE = @"waterSubmarine";
	public const string LVL_NAME_SYNTH = @"synth";
	public const string LVL_NAME_LVLSEL_AR = @"levelSelect-carousel-ar";
	public const string LVL_NAME_BEDROOM_AR = @"gnar_nightBedroom";
	public const string LVL_NAME_SYNTH_AR = @"gnar_synth";
	public const string LVL_NAME_FLOWR_AR = @"flow-r";

	public const string LVL_DEMO_THANKS_NAME = @"ThanksForPlaying";
	public const string LVL_DEMO_DISC_ENDING = "PsvrDemoDiscEnding";

	public const string LVL_NAME_TEST_TROPHIES = @"testingTrophies";

    // strings

    // proper log formatting for console messages
	public const string LOG_ERROR_STR = "[GNOG ERROR]";

	// tags

	// for object management
	public const string GNOG_ROOT_NODE_PREFIX = @"GnogRoot - ";

	// the Unity editor makes things untagged by default
	public const string TAG_DEFAULT = "Untagged";

	// cursors have a very generic tag to make simple collisions
	public const string TAG_CURSOR = "Cursor";
	
	// grabable things have their own tag for easy sorting
	public const string TAG_INTERACTIVE = "Interactive";

	// some walls are purely decorative and have no interaction
	public const string TAG_DECORATIVE = "Decorative";

	// gnoggin has colliders all over the place
	public const string TAG_GNOGGIN = "Gnog";
	
	public const string TAG_MENUUI = "MenuUi";

}

/// <summary>
/// Serializable, so Unity shows and saves it as a field on components; the clip list starts empty
/// rather than null.
/// </summary>
[System.Serializable]
public class MenuSounds
{
	public AudioSource srcAudio;
	public AudioClip sndSelectMenu;
	public AudioClip sndClickSliderLt;
	public AudioClip sndClickSliderRt;
	public System.Collections.Generic.List<AudioClip> sndBucketUpDown = new System.Collections.Generic.List<AudioClip> ();
}

/// <summary>
/// Serializable for inspector editing; blendWeight defaults to 1, while blendTime defaults to 0.
/// </summary>
[System.Serializable]
public class BlendedAnimation
{
	public Animation animComp;
	public AnimationClip animClip;
	public float blendTime;
	public float blendWeight = 1f;
}
