using UnityEngine;

/// <summary>
/// A raid dialog: reaches the raid's model and view through the running NvRaidBossController,
/// shows the error of a request it made, and stops listening to the model when destroyed.
/// </summary>
public class NvRaidDlgBase : NvUIDialogBase
{
    protected NvRaidBossController m_Controller;
    protected NvRaidBossModel m_Model;
    protected NvRaidBossView m_View;

    protected override void OnDlgCreate()
    {
        m_Controller = FindObjectOfType(typeof(NvRaidBossController)) as NvRaidBossController;
        m_Model = m_Controller.findModel("NvRaidBossModel") as NvRaidBossModel;
        m_View = m_Controller.findView("NvRaidBossView") as NvRaidBossView;
    }

    /// <summary>
    /// Sent by the model when a request of this dialog failed: the server's error, or the
    /// network's, in a message box.
    /// </summary>
    void OnMsgError(NvRaidBossModel.MsgErrorInstance error)
    {
        MsgBase msg = error.msg as MsgBase;
        string text = msg != null ? msg.error : error.msg as string;
        NvCommonUIManager uiMgr = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        uiMgr.showMessageBox(text, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
    }

    protected override void OnDestroy()
    {
        if (m_Model != null)
        {
            m_Model.RemoveDlgListen(this);
        }
        base.OnDestroy();
    }
}
