using System.Collections.Generic;

/// <summary>
/// An effect: how long it lasts, whether it loops or ends by itself, where it goes (type 0/1 an
/// area, 2 one box) and the effects it adds.
/// </summary>
public class EfxDesc
{
    public int m_EfxId;
    public bool m_Is3dEfx;
    public int m_EfxType;
    public int m_OneBoxMoveType;
    public bool m_FinishMySelf = true;
    public bool m_Loop;
    public double m_Time = 0.5;
    public int m_Layer;
    public List<NvEfxEvent> m_EventList = new List<NvEfxEvent>();

    public bool IsFinishMySelf()
    {
        return m_FinishMySelf;
    }
}
