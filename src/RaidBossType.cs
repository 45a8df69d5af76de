/// <summary>
/// The raid mode; sent as its int value in rb_type (the rankings fix player 1 and guild 2).
/// </summary>
public enum RaidBossType
{
    NORMAL = 0,
    MULTI = 1,
    UNION = 2,
}
