/// <summary>
/// The two energy pools.
/// </summary>
public enum E_ENERGY_TYPE
{
    E_PVE = 0,
    E_PVP,
}
