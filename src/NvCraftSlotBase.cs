/// <summary>
/// A cell that holds one technique (see NvAttrSlotBase for the tap and the drag).
/// </summary>
public class NvCraftSlotBase : NvAttrSlotBase<NvPlayerData.NvCraftAttrData>
{
    public NvUIImage mRank;

    public override void Show(NvPlayerData.NvCraftAttrData data)
    {
        mData = data;
        ShowItem(data != null ? data.iconName : null, data != null ? data.craft_lv : 0);
        ShowRank(data);
    }

    /// <summary>
    /// Clears the cell on screen; its data stays until it is set.
    /// </summary>
    public void RemoveDisplay()
    {
        NvPlayerData.NvCraftAttrData data = mData;
        Show(null);
        mData = data;
    }

    public void ShowRank(NvPlayerData.NvCraftAttrData data)
    {
        if (mRank != null)
        {
            mRank.setVisible(data != null);
            if (data != null)
            {
                mRank.spriteName = "rank_" + data.rank;
            }
        }
    }

    /// <summary>
    /// The strengthened technique, keeping the icon the old one had.
    /// </summary>
    public NvPlayerData.NvCraftAttrData SetSlotBaseData(NvPlayerData.NvCraftAttrData old, NvPlayerData.NvCraftAttrData fresh)
    {
        NvPlayerData.NvCraftAttrData data = fresh.Clone();
        if (string.IsNullOrEmpty(data.iconName) && old != null)
        {
            data.iconName = old.iconName;
        }
        Show(data);
        return data;
    }

    /// <summary>
    /// Whether the character of the cells may learn this technique.
    /// </summary>
    protected bool CanLearn(NvPlayerData.NvCraftAttrData data)
    {
        return data.req_lv <= mCharaLv && (data.req_school == 0 || data.req_school == mCharaSchool);
    }
}
