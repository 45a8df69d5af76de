using System.Collections;
using UnityEngine;

/// <summary>
/// The cut-in of a friend helping: it shows the friend for a while with its music, closes and
/// calls back.
/// </summary>
public class NvUIHelpAttackDlg : NvUIDialogBase
{
    public delegate void CallBackFinishShow();

    public UILabel m_NameLabel;
    public float m_ShowTime = 1f;

    private CallBackFinishShow mCallback;

    public void SetHelptem(NvHelpAttackItem item, CallBackFinishShow callback, string music)
    {
        m_NameLabel.text = item != null ? item.name : string.Empty;
        mCallback = callback;
        if (!string.IsNullOrEmpty(music))
            (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe(music);
    }

    protected override void OnDlgInit()
    {
        StartCoroutine(CloseLater());
    }

    private IEnumerator CloseLater()
    {
        yield return new WaitForSeconds(m_ShowTime);
        closeDialog();
        if (mCallback != null)
            mCallback();
    }
}
