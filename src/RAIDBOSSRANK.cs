/// <summary>
/// Which ranking NvRaidBossUnionRank shows.
/// </summary>
public enum RAIDBOSSRANK
{
    RANK_PLAYER,
    RAND_GUID,
    RAND_GUID_MEMBER,
}
