/*
 * Polls the object's Animation each frame, remembers one playing clip, and raises evtAnimStop with
 * that clip's name and the object once it stops.
 */
using UnityEngine;

/// <summary>
/// Tells its listeners when the object's animation has stopped playing.
/// </summary>
public class NvAnimListenStop : MonoBehaviour
{
    public delegate void AnimStop(string name, GameObject obj);
    public event AnimStop evtAnimStop;

    private string mPlaying;

    void Update()
    {
        Animation anim = gameObject.animation;
        if (anim == null)
            return;
        if (mPlaying == null && anim.isPlaying)
        {
            // With several clips playing, the last one the loop finds is tracked.
            foreach (AnimationState state in anim)
                if (anim.IsPlaying(state.name)) mPlaying = state.name;
        }
        else if (mPlaying != null && !anim.IsPlaying(mPlaying))
        {
            string name = mPlaying;
            // Cleared before raising, so a clip a listener starts is picked up next frame.
            mPlaying = null;
            if (evtAnimStop != null)
                evtAnimStop(name, gameObject);
        }
    }
}
