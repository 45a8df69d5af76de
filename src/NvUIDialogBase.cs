using UnityEngine;

/// <summary>
/// A dialog: created once (OnDlgCreate), initialised on each open (OnDlgInit) and torn down on each
/// close (OnDlgClose), with the open and close effects in between. Lock blocks its input until
/// Unlock. A dialog destroyed while open is closed with DialogDie set.
/// </summary>
public class NvUIDialogBase : NvUIBase
{
    public enum EDialogEffect
    {
        eDE_OpenEffect,
        eDE_CloseEffect,
    }

    public BoxCollider m_LockDownCollider;

    private bool mCreated = false;
    private bool mOpened = false;
    private bool mDialogDie = false;

    public bool isOpened
    {
        get { return mOpened; }
    }

    public bool DialogDie
    {
        get { return mDialogDie; }
    }

    protected virtual void OnDlgCreate()
    {
    }

    protected virtual void OnDlgInit()
    {
    }

    protected virtual void OnDlgBeginEffect(EDialogEffect effect)
    {
    }

    protected virtual void OnDlgEndEffect(EDialogEffect effect)
    {
    }

    protected virtual void OnDlgClose()
    {
    }

    public virtual void Lock()
    {
        if (m_LockDownCollider != null)
        {
            m_LockDownCollider.enabled = true;
        }
    }

    public virtual void Unlock()
    {
        if (m_LockDownCollider != null)
        {
            m_LockDownCollider.enabled = false;
        }
    }

    public void openDialog()
    {
        gameObject.active = true;
        if (!mCreated)
        {
            mCreated = true;
            OnDlgCreate();
        }
        mOpened = true;
        OnDlgInit();
        NvUITab tab = GetComponent<NvUITab>();
        if (tab != null)
        {
            tab.OnOwnerOpen();
        }
        OnDlgBeginEffect(EDialogEffect.eDE_OpenEffect);
        OnDlgEndEffect(EDialogEffect.eDE_OpenEffect);
    }

    public void closeDialog()
    {
        if (!mOpened)
        {
            return;
        }
        OnDlgBeginEffect(EDialogEffect.eDE_CloseEffect);
        NvUITab tab = GetComponent<NvUITab>();
        if (tab != null)
        {
            tab.OnOwnerClose();
        }
        mOpened = false;
        OnDlgClose();
        OnDlgEndEffect(EDialogEffect.eDE_CloseEffect);
        gameObject.active = false;
    }

    protected virtual void OnDestroy()
    {
        if (mOpened)
        {
            mDialogDie = true;
            mOpened = false;
            OnDlgClose();
        }
    }
}
