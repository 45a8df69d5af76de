/// <summary>
/// The reply to a gear command (put on, take off, strengthen): the gear as it is now, the
/// player's gold after it, and for a strengthening the cost rate and the error code of a refusal.
/// </summary>
public class MsgCharaEquip : MsgUserStatus
{
    public NvPlayerData.NvEquipAttrData equip;
    public double cost_rate = 1;
    public int error_code;
}
