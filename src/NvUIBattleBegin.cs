using System.Collections;
using UnityEngine;

/// <summary>
/// The "battle begins" banner (with the dungeon's step, cur/max): it shows for a while, closes by
/// itself and then tells its listeners.
/// </summary>
public class NvUIBattleBegin : NvUIDialogBase
{
    public delegate void OnCloseAnimEnd();
    public event OnCloseAnimEnd EventOnCloseAnimEnd;

    public UILabel m_StepLabel;
    public float m_ShowTime = 1.5f;

    public void SetBattleStep(int cur, int max)
    {
        m_StepLabel.text = max > 0 ? "Battle " + cur + "/" + max : string.Empty;
    }

    protected override void OnDlgInit()
    {
        StartCoroutine(CloseLater());
    }

    private IEnumerator CloseLater()
    {
        yield return new WaitForSeconds(m_ShowTime);
        closeDialog();
    }

    protected override void OnDlgEndEffect(EDialogEffect effect)
    {
        if (effect == EDialogEffect.eDE_CloseEffect && EventOnCloseAnimEnd != null)
            EventOnCloseAnimEnd();
    }
}
