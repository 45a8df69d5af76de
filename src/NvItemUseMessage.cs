using UnityEngine;

/// <summary>
/// A box showing one item's name, icon and price, closed with its OK button.
/// </summary>
public class NvItemUseMessage : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUILabel mLblName;
    public NvUIImage mImgIcon;
    public NvUILabel mLblPrice;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
    }

    public void Play(NvItemInfo info)
    {
        setVisible(true);
        mLblName.text = info.itemName;
        mImgIcon.spriteName = info.iconName;
        mLblPrice.setVisible(info.itemPrice > 0);
        mLblPrice.text = info.itemPrice.ToString();
    }
}
