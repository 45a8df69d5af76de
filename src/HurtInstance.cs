using UnityEngine;

/// <summary>
/// What one action does to one fighter: hp and mp change, the state after it (-1 dies), the
/// result (hit, critical, dodge, buffhit) and the hurt motion.
/// </summary>
public class HurtInstance
{
    public bool m_IsSkill;
    public GameObject m_Attacker;
    public GameObject m_Targetobj;
    public int m_DeltaHp;
    public int m_DeltaMp;
    public int m_Stateafterhurt;
    public string m_HurtResult;
    public int m_HitMotion;
    public float[] m_HitSpeed;

    public HurtInstance(bool isSkill, GameObject attacker, GameObject target, int deltaHp, int deltaMp, int stateAfterHurt, string result, int hitMotion, float[] hitSpeed)
    {
        m_IsSkill = isSkill;
        m_Attacker = attacker;
        m_Targetobj = target;
        m_DeltaHp = deltaHp;
        m_DeltaMp = deltaMp;
        m_Stateafterhurt = stateAfterHurt;
        m_HurtResult = result;
        m_HitMotion = hitMotion;
        m_HitSpeed = hitSpeed;
    }
}
