using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A buff on its owner: its state, its looping effect and, when it acts, the fighters it touches.
/// </summary>
public class BuffInstance
{
    public GameObject m_Owner;
    public BuffDesc m_Desc;
    public BuffState m_Buffstate;
    public HurtInstance m_SelfHurt;
    public List<HurtInstance> m_BuffTargets;
    public NvParticle m_Efx;
    public FinishTagGroup m_FinishTagGroup;

    public BuffInstance(GameObject owner, BuffDesc desc, BuffState state, HurtInstance selfHurt, List<HurtInstance> targets)
    {
        m_Owner = owner;
        m_Desc = desc;
        m_Buffstate = state;
        m_SelfHurt = selfHurt;
        m_BuffTargets = targets;
        m_FinishTagGroup = new FinishTagGroup(targets);
        // Only a buff taking effect has something to wait for; one that is added or removed is
        // done at once.
        if (state != BuffState.BF_ACTION)
        {
            m_FinishTagGroup.SetMoveOver();
            m_FinishTagGroup.SetEfxBingGo();
            m_FinishTagGroup.SetAllHurtOver();
        }
    }
}
