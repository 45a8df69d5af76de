/// <summary>
/// A cell that holds one piece of gear (see NvAttrSlotBase for the tap and the drag).
/// </summary>
public class NvEquipSlotBase : NvAttrSlotBase<NvPlayerData.NvEquipAttrData>
{
    public override void Show(NvPlayerData.NvEquipAttrData data)
    {
        mData = data;
        Show();
    }

    /// <summary>
    /// Draws the gear the cell holds, or the empty cell.
    /// </summary>
    public virtual void Show()
    {
        ShowItem(HasData ? mData.iconName : null, HasData ? mData.equip_lv : 0);
    }

    /// <summary>
    /// The strengthened gear, keeping the icon the old one had.
    /// </summary>
    public NvPlayerData.NvEquipAttrData SetSlotBaseData(NvPlayerData.NvEquipAttrData old, NvPlayerData.NvEquipAttrData upd)
    {
        NvPlayerData.NvEquipAttrData data = upd.Clone();
        if (string.IsNullOrEmpty(data.iconName) && old != null)
        {
            data.iconName = old.iconName;
        }
        Show(data);
        return data;
    }

    /// <summary>
    /// Whether the character of the cells may wear this gear.
    /// </summary>
    protected bool CanWear(NvPlayerData.NvEquipAttrData data)
    {
        return data.req_lv <= mCharaLv && (data.req_school == 0 || data.req_school == mCharaSchool);
    }
}
