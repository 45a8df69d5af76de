/// <summary>
/// The strengthen dialog of a technique: OK buys the next level, Cancel closes; at the top level
/// only Ensure shows. Whether OK may be used is the caller's to set.
/// </summary>
public class NvNinjutsuStrengthenDialog : NvStrengthenDialogBase
{
    public NvUILabel mLblDesc;
    public NvUILabel mLblBuilding;

    public void Play(NvNinjutsuStrengthenInfo info)
    {
        PlayBase(info.craftName, info.curLv, info.newLv, info.isMax, info.iconName);
        mLblDesc.text = info.description;
        mLblCost.text = info.coinName + info.coinNum;
        mLblBuilding.text = info.baseLineTitle + info.baseLineLv;
        mBtnCancel.setEnable(true);
        mBtnEnsure.setEnable(true);
    }
}
