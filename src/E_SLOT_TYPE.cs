/// <summary>
/// Bag kinds with a slot limit.
/// </summary>
public enum E_SLOT_TYPE
{
    E_EQUIPMENT = 0,
    E_NINJUTSU,
}
