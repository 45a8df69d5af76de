/// <summary>
/// Carries the id of one effect to add, in m_AddEfx.
/// </summary>
public class NvEfxEvent
{
    public AddEfx m_AddEfx;

    public class AddEfx
    {
        public int m_EfxId;
    }
}
