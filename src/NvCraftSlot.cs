/// <summary>
/// A technique bag cell: it takes a technique from another bag cell, a learnt one when empty, and
/// a learnt one in exchange for its own when the character may learn its own instead. The forbid
/// mark shows on techniques the selected character may not learn.
/// </summary>
public class NvCraftSlot : NvCraftSlotBase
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
    }

    public void SetForbidVisible()
    {
        SetForbidVisible(mData != null && !CanLearn(mData));
    }

    public void SetForbidVisible(bool visible)
    {
        if (mForbid != null)
        {
            mForbid.setVisible(visible);
        }
    }

    public override void Show(NvPlayerData.NvCraftAttrData data)
    {
        if (data != null)
        {
            data.chara_slot = 0;
        }
        base.Show(data);
        SetForbidVisible();
    }

    protected override bool CanAccept(NvAttrSlotBase<NvPlayerData.NvCraftAttrData> source)
    {
        if (!mSlotAvailable)
        {
            return false;
        }
        if (source is NvCraftSlot || mData == null)
        {
            return true;
        }
        return CanLearn(mData);
    }
}
