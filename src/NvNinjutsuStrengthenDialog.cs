/// <summary>
/// The strengthen dialog of a technique: OK buys the next level, Cancel closes; at the top level
/// only Ensure shows. Whether OK may be used is the caller's to set.
/// </summary>
public class NvNinjutsuStrengthenDialog : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUIButton mBtnCancel;
    public NvUIButton mBtnEnsure;
    public NvUILabel mLblName;
    public NvUILabel mLblDesc;
    public NvUILabel mLblLevel;
    public NvUILabel mLblCost;
    public NvUILabel mLblBuilding;
    public NvUIImage mImgIcon;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
    }

    public void Play(NvNinjutsuStrengthenInfo info)
    {
        setVisible(true);
        mLblName.text = info.craftName;
        mLblDesc.text = info.description;
        mLblLevel.text = info.isMax ? "+" + info.curLv : "+" + info.curLv + " > +" + info.newLv;
        mLblCost.text = info.coinName + info.coinNum;
        mLblBuilding.text = info.baseLineTitle + info.baseLineLv;
        mImgIcon.spriteName = info.iconName;
        mBtnOk.setVisible(!info.isMax);
        mBtnCancel.setVisible(!info.isMax);
        mBtnEnsure.setVisible(info.isMax);
        mBtnCancel.setEnable(true);
        mBtnEnsure.setEnable(true);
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
