/// <summary>
/// A buff: its name, the effects when it starts (attack) and when it acts (action), and motions.
/// </summary>
public class BuffDesc
{
    public int m_BuffId;
    public string m_BuffName;
    public int m_AttackEfx;
    public int m_ActionEfx;
    public int m_BeginMotion;
    public int m_ActionHurtMotion;
    public double m_BeginSpeed = 1;
    public double m_ActionSpeed = 1;
    public double[] m_HitSpeed;

    public float GetBeginSpeed() { return (float)m_BeginSpeed; }
    public float GetActionSpeed() { return (float)m_ActionSpeed; }
    public float[] GetHitSpeed() { return SkillDesc.Speeds(m_HitSpeed); }
}
