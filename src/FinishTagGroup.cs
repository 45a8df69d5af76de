using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The finish tags of a skill or buff: it is done once its move is back, its effect has landed,
/// every target's hurt is over, every effect it listens to has ended and its wait time is past.
/// </summary>
public class FinishTagGroup
{
    public bool m_IsMoveReturnOver = false;
    private bool mIsEfxBingo = false;
    private bool mIsAllHurtOver = false;
    private List<GameObject> mWaitHurt = new List<GameObject>();
    private List<NvParticle> mListenEfx = new List<NvParticle>();
    private float mFinishTime = 0f;

    public FinishTagGroup(List<HurtInstance> targets)
    {
        if (targets != null)
        {
            foreach (HurtInstance hurt in targets)
            {
                if (hurt.m_Targetobj != null && !mWaitHurt.Contains(hurt.m_Targetobj))
                    mWaitHurt.Add(hurt.m_Targetobj);
            }
        }
    }

    public void SetMoveOver() { m_IsMoveReturnOver = true; }
    public void SetEfxBingGo() { mIsEfxBingo = true; }
    public void SetAllHurtOver() { mIsAllHurtOver = true; }
    public void SetHurtOver(GameObject target) { mWaitHurt.Remove(target); }
    public void AddListenEfx(NvParticle particle) { mListenEfx.Add(particle); }
    public void SetListenEfx(NvParticle particle) { mListenEfx.Remove(particle); }

    public void SetWaitToFinishTime(float seconds)
    {
        mFinishTime = Mathf.Max(mFinishTime, Time.time + seconds);
    }

    public bool IsAllFinish()
    {
        return m_IsMoveReturnOver && mIsEfxBingo && (mIsAllHurtOver || mWaitHurt.Count == 0)
            && mListenEfx.Count == 0 && Time.time >= mFinishTime;
    }
}
