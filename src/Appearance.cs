/// <summary>
/// Four numbers: a character id with its appearance, character type and weapon type.
/// </summary>
public class Appearance
{
    public int m_CharId;
    public int m_AppearanceId;
    public int m_CharaType;
    public int m_WeaponType;
}
