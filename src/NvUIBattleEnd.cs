using System.Collections;
using UnityEngine;

/// <summary>
/// The end banner (victory, defeat, or defeat because the time ran out): it shows for a while,
/// closes by itself and then tells its listeners.
/// </summary>
public class NvUIBattleEnd : NvUIDialogBase
{
    public delegate void OnCloseAnimEnd();
    public event OnCloseAnimEnd EventOnCloseAnimEnd;

    public UILabel m_ResultLabel;
    public float m_ShowTime = 2f;

    public void SetResult(int result, bool timesOver)
    {
        m_ResultLabel.text = result == 1 ? "Victory" : (timesOver ? "Defeat: time is up" : "Defeat");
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
