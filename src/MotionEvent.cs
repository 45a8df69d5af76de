/// <summary>
/// An event a motion raises after a time: type 1 plays the go effect, 2 is the hit, 5 shows the
/// buff named by param.
/// </summary>
public class MotionEvent
{
    public int m_TimeMs;
    public int m_Type;
    public int m_Layer;
    public int m_Count;
    public int m_Param;
    public float m_FireTime;

    public MotionEvent(int timeMs, int type, int layer, int count, int param)
    {
        m_TimeMs = timeMs;
        m_Type = type;
        m_Layer = layer;
        m_Count = count;
        m_Param = param;
    }
}
