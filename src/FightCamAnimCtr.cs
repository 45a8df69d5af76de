using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight camera's close-ups (no camera here: a close-up lasts its time and then calls back,
/// earlier once the caller says it may stop).
/// </summary>
public class FightCamAnimCtr : MonoBehaviour
{
    public delegate void OnAnimOver();

    public bool m_IsInBattle = false;
    public Dictionary<NvParticle, int> m_ParticleList = new Dictionary<NvParticle, int>();
    public float m_AnimTime = 1f;

    public void PlayAnim(OnAnimOver onOver, NvTimerController.OnIsCanDo canStop)
    {
        StartCoroutine(Play(onOver, canStop));
    }

    private IEnumerator Play(OnAnimOver onOver, NvTimerController.OnIsCanDo canStop)
    {
        m_IsInBattle = true;
        float end = Time.time + m_AnimTime;
        while (Time.time < end && (canStop == null || !canStop(null)))
            yield return null;
        m_IsInBattle = false;
        if (onOver != null)
            onOver();
    }

    public void ResetCameraCompletely()
    {
        StopAllCoroutines();
        m_IsInBattle = false;
        m_ParticleList.Clear();
    }
}
