using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises a fighter's motion events on it when their time comes (what animation events do).
/// </summary>
public class NvMotionListener : MonoBehaviour
{
    private List<MotionEvent> mEvents = new List<MotionEvent>();

    public void AddMotionEvent(MotionEvent evt)
    {
        evt.m_FireTime = Time.time + evt.m_TimeMs / 1000f;
        mEvents.Add(evt);
    }

    /// <summary>
    /// Raises every pending event now, in order.
    /// </summary>
    public void PlayAllMotionEvts()
    {
        while (mEvents.Count > 0)
            Fire(0);
    }

    void Update()
    {
        for (int i = 0; i < mEvents.Count; )
        {
            if (Time.time >= mEvents[i].m_FireTime)
                Fire(i);
            else
                i++;
        }
    }

    private void Fire(int index)
    {
        MotionEvent evt = mEvents[index];
        mEvents.RemoveAt(index);
        switch (evt.m_Type)
        {
            case 1: gameObject.SendMessage("OnPlayGoEffect", SendMessageOptions.DontRequireReceiver); break;
            case 2: gameObject.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver); break;
            case 5: gameObject.SendMessage("OnBuffNameUp", evt.m_Param, SendMessageOptions.DontRequireReceiver); break;
        }
    }
}
