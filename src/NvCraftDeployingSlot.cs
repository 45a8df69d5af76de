/// <summary>
/// A technique slot of the character (mCharaSlot 1..3): it takes a bag technique the character may
/// learn, or another learnt one (a swap, or a move when empty), and shows the technique's MP.
/// </summary>
public class NvCraftDeployingSlot : NvCraftSlotBase
{
    public int mCharaSlot;
    public int mCharaMP;
    public NvUILabel mLblMp;

    /// <summary>
    /// A technique shown here is learnt in this slot.
    /// </summary>
    public override void Show(NvPlayerData.NvCraftAttrData data)
    {
        if (data != null)
        {
            data.chara_slot = mCharaSlot;
        }
        base.Show(data);
    }

    public void setMpValue(bool show)
    {
        if (mLblMp != null)
        {
            mLblMp.setVisible(show && mData != null);
            if (show && mData != null)
            {
                mLblMp.text = "MP " + mData.mp + "/" + mCharaMP;
            }
        }
    }

    protected override bool CanAccept(NvAttrSlotBase<NvPlayerData.NvCraftAttrData> source)
    {
        return source is NvCraftDeployingSlot || CanLearn(source.mData);
    }
}
