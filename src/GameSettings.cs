/*
 * Holds gamma, volume, language and resolution settings and loads saved volumes one frame after
 * Start begins. If either volume key is saved, each volume comes from its own key or its default,
 * and the mixer is told to apply them. With neither key saved, both defaults are set and the mixer
 * is left alone. MapVolToDecibels converts a 0–1 volume to the mixer's decibel scale.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GameSettings : MonoBehaviour {
    public const int DEFAULT_GAMMA_LEVEL = 0;
    public const int DEFAULT_MUSIC_VOL_LEVEL = 1;
    public const int DEFAULT_SFX_VOL_LEVEL = 1;

    public float settingGammaLevel;
    public float settingMusicVolLevel;
    public float settingSfxVolLevel;
    public GnogLanguages settingLanguage;
    public string settingResolution;

    /// <summary>
    /// Maps a 0–1 volume to mixer decibels. 0 gives -80, which is silent. From 0.25 up it is
    /// vol*40-40, so 0.25 gives -30 and 1 gives 0. Between 0 and 0.25 the same formula is used,
    /// giving -40 to -30.
    /// </summary>
    public static float MapVolToDecibels(float vol) {
        const float DEFAULT_MULTIPLIER = 40;
        const float OFFSET = DEFAULT_MULTIPLIER;
        const float THRESHOLD = 0.25f;
        // Only exactly 0 is silenced; 0.001 still maps to about -39.96.
        if(vol == 0) { return -80; }
        if(THRESHOLD <= vol) {
            return (vol * DEFAULT_MULTIPLIER) - OFFSET;
        } else {
            return (vol * DEFAULT_MULTIPLIER) - OFFSET;
        }
    }

    void AdjustAudioLevelsImmediate() {
        // Levels are applied only if a GlobalMixerLevels exists in a loaded scene; otherwise
        // nothing happens.
        GlobalMixerLevels mixer = FindObjectOfType<GlobalMixerLevels>();
        if(mixer) {
            mixer.AdjustAudioLevels();
        }
    }

    IEnumerator Start() {
        yield return null;

        // Gamma is always set to its default here; no saved gamma value is read.
        settingGammaLevel = DEFAULT_GAMMA_LEVEL;

        bool gotSavedData = false;
        if(
            SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData(
                "DATA_SAVED_MUSIC_VOL_SETTING")
            ||
            SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData(
                "DATA_SAVED_SFX_VOL_SETTING")
        ) {
            gotSavedData = true;
        }
        // Each volume is read only when its own key is saved; the other keeps its default.
        if(gotSavedData) {
            settingMusicVolLevel = DEFAULT_MUSIC_VOL_LEVEL;
            settingSfxVolLevel = DEFAULT_SFX_VOL_LEVEL;
            if(SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_MUSIC_VOL_SETTING")) {
                settingMusicVolLevel = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetFloat(
                    "DATA_SAVED_MUSIC_VOL_SETTING"
                );
            }
            if(SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_SFX_VOL_SETTING")) {
                settingSfxVolLevel = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetFloat(
                    "DATA_SAVED_SFX_VOL_SETTING"
                );
            }

            Debug.Log("[GNOG] Loading saved audio levels (MUS: " + settingMusicVolLevel + ", SFX: " + settingSfxVolLevel + ")...");

            AdjustAudioLevelsImmediate();
        } else {
            settingMusicVolLevel = DEFAULT_MUSIC_VOL_LEVEL;
            settingSfxVolLevel = DEFAULT_SFX_VOL_LEVEL;

            Debug.Log("[GNOG] Setting default audio levels (MUS: " + settingMusicVolLevel + ", SFX: " + settingSfxVolLevel + ")...");
        }




        yield return null;
    }
}
