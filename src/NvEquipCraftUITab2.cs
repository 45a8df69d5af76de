/// <summary>
/// The equip/craft dialog: its tab buttons switch between the equipment tab and the techniques
/// tab. The tabs don't switch while a tab holds the dialog locked (a drag, a pending request) or
/// while the dialog animates.
/// </summary>
public class NvEquipCraftUITab2 : NvUIDialogBase
{
    public NvEquipmentUISceneView mEquipView;
    public NvUIDialogTabPage mNinjutsuPage;
    public NvUIButton[] mTabButtons = new NvUIButton[0];

    private int mCurrent = 0;
    private bool mTabLocked = false;

    protected override void OnDlgCreate()
    {
        foreach (NvUIButton button in mTabButtons)
        {
            button.eventOnClick += OnTabClicked;
        }
    }

    protected override void OnDlgInit()
    {
        mTabLocked = false;
        OpenTab(mCurrent);
    }

    protected override void OnDlgClose()
    {
        CloseTab(mCurrent);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mEquipView != null)
        {
            mEquipView.OnDlgClose();
        }
    }

    public override void Lock()
    {
        base.Lock();
        mTabLocked = true;
    }

    public override void Unlock()
    {
        base.Unlock();
        mTabLocked = false;
    }

    public bool IsPlayingAnim()
    {
        return animation != null && animation.isPlaying;
    }

    private void OnTabClicked(object sender, object context)
    {
        int i = System.Array.IndexOf(mTabButtons, sender as NvUIButton);
        if (mTabLocked || IsPlayingAnim() || i < 0 || i == mCurrent)
        {
            return;
        }
        CloseTab(mCurrent);
        mCurrent = i;
        OpenTab(mCurrent);
    }

    private void OpenTab(int i)
    {
        if (i == 0)
        {
            mEquipView.Apply(true);
        }
        else if (mNinjutsuPage != null)
        {
            mNinjutsuPage.openDialog();
        }
    }

    private void CloseTab(int i)
    {
        if (i == 0)
        {
            mEquipView.Apply(false);
        }
        else if (mNinjutsuPage != null)
        {
            mNinjutsuPage.closeDialog();
        }
    }
}
