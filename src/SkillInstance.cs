using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill being played by its attacker on its targets, with the tags that say when it is done.
/// </summary>
public class SkillInstance
{
    public GameObject m_Attacker;
    public SkillDesc m_Desc;
    public SkillState m_SkillState;
    public HurtInstance m_myHurt;
    public bool m_isCritical;
    public List<HurtInstance> m_SkillTargets;
    public FinishTagGroup m_FinishTagGroup;

    public SkillInstance(GameObject attacker, SkillDesc desc, SkillState state, HurtInstance myHurt, bool isCritical, List<HurtInstance> targets)
    {
        m_Attacker = attacker;
        m_Desc = desc;
        m_SkillState = state;
        m_myHurt = myHurt;
        m_isCritical = isCritical;
        m_SkillTargets = targets != null ? targets : new List<HurtInstance>();
        m_FinishTagGroup = new FinishTagGroup(m_SkillTargets);
    }
}
