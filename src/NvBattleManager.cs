/// <summary>
/// What the next battle is; the raid sets its mode (RaidBossType as int) in Rb_type.
/// </summary>
public class NvBattleManager : Singlton
{
    public int Rb_type;
}
