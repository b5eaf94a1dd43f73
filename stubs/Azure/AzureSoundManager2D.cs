// Stands in for the maker's AzureSoundManager2D (music and effects by name); no audio device, it keeps what would play.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AzureSoundManager2D
{
    const float DefaultFade = 0.5f;
    static float fromVolume = 1f, targetVolume = 1f, fadeStart, fadeTime;

    // The last effects played, oldest first.
    public static readonly List<string> LastSFX = new List<string>();

    // Moves from the old volume to the target over the fade time.
    public static float BGMVolume
    {
        get
        {
            float k = fadeTime > 0f && Time.time >= fadeStart ? (Time.time - fadeStart) / fadeTime : 1f;
            return k >= 1f ? targetVolume : fromVolume + (targetVolume - fromVolume) * k;
        }
    }

    public static void PlaySFX(string name)
    {
        LastSFX.Add(name);
        if (LastSFX.Count > 10) LastSFX.RemoveAt(0);
    }

    public static void PlayBGM(string name) { }

    public static void StopBGM() { }

    // No clips are loaded, so there is nothing to free.
    public static void ClearLibrary() { }

    public static void MuteAll() { }

    public static void SetBGMVolume(float volume, bool fade) { SetBGMVolume(volume, fade ? DefaultFade : 0f); }

    public static void SetBGMVolume(float volume, float fadeTime)
    {
        fromVolume = BGMVolume;
        targetVolume = volume;
        fadeStart = Time.time;
        AzureSoundManager2D.fadeTime = fadeTime;
    }
}
