/// <summary>
/// The strengthen dialog of a piece of gear: OK buys the next level, Cancel closes; at the top
/// level only the max text and Ensure show.
/// </summary>
public class NvEquipmentStrengthenDialog : NvStrengthenDialogBase
{
    public NvUILabel mLblBaseAttr;
    public NvUILabel mLblWXAttr;

    public void Play(NvEquipmentStrengthenInfo info)
    {
        PlayBase(info.equipName, info.curLv, info.newLv, info.isMax, info.iconName);
        mLblCost.text = info.isMax ? info.strMax : info.coinName + info.coinNum;
        mLblBaseAttr.text = info.m_EquipBaseAttr;
        mLblWXAttr.text = info.m_EquipWXAttr;
        LockStatus(false);
    }
}
