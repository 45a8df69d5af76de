/// <summary>
/// The reply to a technique command (put on, take off, strengthen, exchange, change slot): the
/// technique as it is now (the two of an exchange), the player's gold after it, and for a
/// strengthening the cost rate and the error code of a refusal.
/// </summary>
public class MsgCharaCraft : MsgUserStatus
{
    public NvPlayerData.NvCraftAttrData craft;
    public NvPlayerData.NvCraftAttrData source_craft;
    public NvPlayerData.NvCraftAttrData target_craft;
    public double cost_rate = 1;
    public int error_code;
}
