/*
 * Applies the music and sfx volumes held by GameSettings to the global audio mixer's exposed
 * "MusicRootVol" and "SfxRootVol" parameters, in decibels. AdjustAudioLevels is called again
 * whenever the settings change.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GlobalMixerLevels : MonoBehaviour
{
    public AudioMixer amxGlobalMixer;

    public void AdjustAudioLevels()
    {
        if (!amxGlobalMixer)
            return;

        GameSettings gs = FindObjectOfType<GameSettings>();
        if (!gs)
            return;

        amxGlobalMixer.SetFloat("MusicRootVol", GameSettings.MapVolToDecibels(gs.settingMusicVolLevel));
        amxGlobalMixer.SetFloat("SfxRootVol", GameSettings.MapVolToDecibels(gs.settingSfxVolLevel));
    }
}
