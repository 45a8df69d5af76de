/// <summary>
/// The sale dialog of a piece of gear or a technique: its name, icon and price, OK sells.
/// </summary>
public class NvEquipCraftSellDialog : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUIButton mBtnCanel;
    public NvUILabel mLblName;
    public NvUILabel mLblPrice;
    public NvUIImage mImgIcon;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
    }

    public void Play(NvItemInfo info, int rank)
    {
        setVisible(true);
        mLblName.text = info.itemName;
        mLblPrice.text = info.coinName + info.itemPrice;
        mImgIcon.spriteName = info.iconName;
    }
}
