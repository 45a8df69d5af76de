/// <summary>
/// The strengthen dialog of a piece of gear: OK buys the next level, Cancel closes; at the top
/// level only the max text and Ensure show.
/// </summary>
public class NvEquipmentStrengthenDialog : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUIButton mBtnCancel;
    public NvUIButton mBtnEnsure;
    public NvUILabel mLblName;
    public NvUILabel mLblLevel;
    public NvUILabel mLblCost;
    public NvUILabel mLblBaseAttr;
    public NvUILabel mLblWXAttr;
    public NvUIImage mImgIcon;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
    }

    public void Play(NvEquipmentStrengthenInfo info)
    {
        setVisible(true);
        mLblName.text = info.equipName;
        mLblLevel.text = info.isMax ? "+" + info.curLv : "+" + info.curLv + " > +" + info.newLv;
        mLblCost.text = info.isMax ? info.strMax : info.coinName + info.coinNum;
        mLblBaseAttr.text = info.m_EquipBaseAttr;
        mLblWXAttr.text = info.m_EquipWXAttr;
        mImgIcon.spriteName = info.iconName;
        mBtnOk.setVisible(!info.isMax);
        mBtnCancel.setVisible(!info.isMax);
        mBtnEnsure.setVisible(info.isMax);
        LockStatus(false);
    }

    public void CloseView()
    {
        setVisible(false);
    }

    public void LockStatus(bool locked)
    {
        mBtnOk.setEnable(!locked);
        mBtnCancel.setEnable(!locked);
        mBtnEnsure.setEnable(!locked);
    }
}
