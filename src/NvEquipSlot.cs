/// <summary>
/// A bag cell: it takes gear from another bag cell, worn gear when empty, and worn gear in
/// exchange for its own when the character may wear its own instead. The forbid mark shows on gear
/// the selected character may not wear.
/// </summary>
public class NvEquipSlot : NvEquipSlotBase
{
    public NvUIStoreList mList;
    public int index;
    public NvUIImage mForbid;

    private bool mSlotAvailable;

    public bool SlotAvailable
    {
        get { return mSlotAvailable; }
        set { mSlotAvailable = value; }
    }

    public void SetInit()
    {
        mSlotAvailable = false;
        Hide();
        ShowHighLightBox(false);
        SetForbidVisible(false);
    }

    public void SetForbidVisible()
    {
        SetForbidVisible(mData != null && !CanWear(mData));
    }

    public void SetForbidVisible(bool visible)
    {
        if (mForbid != null)
        {
            mForbid.setVisible(visible);
        }
    }

    public override void Show()
    {
        base.Show();
        SetForbidVisible();
    }

    protected override bool CanAccept(NvAttrSlotBase<NvPlayerData.NvEquipAttrData> source)
    {
        if (!mSlotAvailable)
        {
            return false;
        }
        if (source is NvEquipSlot || mData == null)
        {
            return true;
        }
        return mData.equip_type == source.mData.equip_type && CanWear(mData);
    }
}
