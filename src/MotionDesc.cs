using System.Collections.Generic;

/// <summary>
/// A motion: its type, how long it plays at speed 1, and the events it raises on the way
/// (type 1 the go effect, 2 the hit, 5 a buff's name).
/// </summary>
public class MotionDesc
{
    public int m_MotionId;
    public int m_MotionType;
    public double m_Length = 1;
    public List<MotionEventDesc> m_Events = new List<MotionEventDesc>();

    public class MotionEventDesc
    {
        public int m_TimeMs;
        public int m_Type;
        public int m_Param;
    }
}
