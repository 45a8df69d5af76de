/// <summary>
/// A worn-gear cell of the character, for one equip_type: it takes only bag gear of its type that
/// the character may wear, and shows the type's mark while empty.
/// </summary>
public class NvEquipDeployingSlot : NvEquipSlotBase
{
    public int mEquipType;
    public NvUIImage ImgType;
    public NvUIImage mFocus;

    public void SetFocusVisible(bool visible)
    {
        if (mFocus != null)
        {
            mFocus.setVisible(visible);
        }
    }

    public override void Show()
    {
        base.Show();
        if (ImgType != null)
        {
            ImgType.setVisible(mData == null);
        }
    }

    protected override bool CanAccept(NvAttrSlotBase<NvPlayerData.NvEquipAttrData> source)
    {
        return source is NvEquipSlot && source.mData.equip_type == mEquipType && CanWear(source.mData);
    }
}
