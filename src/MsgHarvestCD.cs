/// <summary>
/// Harvest cooldown reply: its cost in N-coins, and the building with its owner.
/// </summary>
public class MsgHarvestCD : MsgChargeReply
{
    public int mcoin;
    public BuildingData building;
}
