/// <summary>
/// A page of a tab dialog (NvUITab): opened and closed by its tab as the tabs switch.
/// </summary>
public class NvUIDialogTabPage : NvUIDialogBase
{
    public NvUITab mTab;

    public void LockTab(bool islock)
    {
        if (mTab != null)
        {
            mTab.LockTab(islock);
        }
    }
}
