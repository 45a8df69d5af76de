using System.Collections;
using UnityEngine;

/// <summary>
/// A banner of the fight: it shows for m_ShowTime seconds, closes by itself and then tells its
/// listeners.
/// </summary>
public abstract class NvUIBattleBanner : NvUIDialogBase
{
    public delegate void OnCloseAnimEnd();
    public event OnCloseAnimEnd EventOnCloseAnimEnd;

    public float m_ShowTime;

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
