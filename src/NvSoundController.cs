using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects and music. There is no sound device here, so it keeps what it
/// was asked to play.
/// </summary>
public class NvSoundController : Singlton
{
    public List<string> mPlayedSe = new List<string>();
    public string mCurrentBgm;

    public void PlaySe(string name)
    {
        PlaySe(name, false);
    }

    public void PlaySe(string name, bool loop)
    {
        mPlayedSe.Add(name);
    }

    public void PlayBgm(string name, float volume, float fadeTime)
    {
        mCurrentBgm = name;
    }

    /// <summary>
    /// A sound effect over the music, which fades while it plays.
    /// </summary>
    public void PlaySeAndFadeBgm(string name)
    {
        PlaySe(name, false);
    }
}
