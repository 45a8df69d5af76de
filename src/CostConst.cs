/// <summary>
/// Energy recovery settings: seconds per recovery step, energy per step and the caps.
/// </summary>
public class CostConst
{
    public int recover_interval_pvp;
    public int recover_interval_pve;
    public int recover_time_energy_pvp;
    public int recover_time_energy_pve;
    public int max_energy_pvp;
    public int max_energy_pve;
}
