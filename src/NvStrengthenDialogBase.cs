/// <summary>
/// What the strengthen dialogs of gear and of techniques share: OK buys the next level, Cancel
/// closes; at the top level Ensure shows instead of them.
/// </summary>
public class NvStrengthenDialogBase : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUIButton mBtnCancel;
    public NvUIButton mBtnEnsure;
    public NvUILabel mLblName;
    public NvUILabel mLblLevel;
    public NvUILabel mLblCost;
    public NvUIImage mImgIcon;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
    }

    /// <summary>
    /// Opens the dialog with the name, the level (and the next one below the top), the icon and
    /// its buttons.
    /// </summary>
    protected void PlayBase(string name, int curLv, int newLv, bool isMax, string iconName)
    {
        setVisible(true);
        mLblName.text = name;
        mLblLevel.text = isMax ? "+" + curLv : "+" + curLv + " > +" + newLv;
        mImgIcon.spriteName = iconName;
        mBtnOk.setVisible(!isMax);
        mBtnCancel.setVisible(!isMax);
        mBtnEnsure.setVisible(isMax);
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
