using UnityEngine;

/// <summary>
/// After a lost dungeon fight: continue (fight again) or give up.
/// </summary>
public class NvUIBattleResurrection : NvUIDialogBase
{
    public delegate void OnChoose();

    public OnChoose EventOnCancel;
    public OnChoose EventOnContinue;

    void OnContinue()
    {
        closeDialog();
        if (EventOnContinue != null)
            EventOnContinue();
    }

    void OnCancel()
    {
        closeDialog();
        if (EventOnCancel != null)
            EventOnCancel();
    }
}
