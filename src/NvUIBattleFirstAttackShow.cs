using System.Collections;
using UnityEngine;

/// <summary>
/// Says which side attacks first, closes by itself and then tells its listeners.
/// </summary>
public class NvUIBattleFirstAttackShow : NvUIDialogBase
{
    public delegate void OnCloseAnimEnd();
    public event OnCloseAnimEnd EventOnCloseAnimEnd;

    public UILabel m_Label;
    public float m_ShowTime = 1f;

    public void SetIsMyFirst(bool isMyFirst)
    {
        m_Label.text = isMyFirst ? "You attack first" : "They attack first";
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
