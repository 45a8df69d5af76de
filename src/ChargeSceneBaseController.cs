using UnityEngine;

/// <summary>
/// Base of the charge dialogs: steps the E_BASIC_STAT lifecycle, showing m_Anim with its in
/// animation and hiding it after its out animation. A dialog is opened by setting INIT (or IN when
/// it has nothing to fetch); it rests in CLEAR_EVT.
/// </summary>
public class ChargeSceneBaseController : MonoBehaviour
{
    public Animation m_Anim;
    public string m_AnimIn = "common_in";
    public string m_AnimOut = "common_out";

    /// <summary>
    /// Called once the out animation has ended.
    /// </summary>
    public event System.Action m_EventOnEndCB;

    protected E_BASIC_STAT m_Status = E_BASIC_STAT.STAT_CLEAR_EVT;

    protected ChargeSceneController m_SceneController;

    public void SetStatus(E_BASIC_STAT status)
    {
        m_Status = status;
    }

    protected virtual void Start()
    {
        m_SceneController = transform.parent.GetComponent<ChargeSceneController>();
    }

    protected virtual void Update()
    {
        switch (m_Status)
        {
            case E_BASIC_STAT.STAT_IN:
                // A dialog on screen blocks what is behind it until it closes the collider.
                m_SceneController.collider.enabled = true;
                m_Anim.gameObject.SetActiveRecursively(true);
                m_Anim.Play(m_AnimIn);
                m_Status = E_BASIC_STAT.STAT_IN_ING;
                break;
            case E_BASIC_STAT.STAT_IN_ING:
                if (!m_Anim.IsPlaying(m_AnimIn))
                {
                    m_Status = E_BASIC_STAT.STAT_NORMAL;
                }
                break;
            case E_BASIC_STAT.STAT_OUT:
                m_Anim.Play(m_AnimOut);
                m_Status = E_BASIC_STAT.STAT_OUT_ING;
                break;
            case E_BASIC_STAT.STAT_OUT_ING:
                if (!m_Anim.IsPlaying(m_AnimOut))
                {
                    m_Anim.gameObject.SetActiveRecursively(false);
                    m_Status = E_BASIC_STAT.STAT_END;
                }
                break;
            case E_BASIC_STAT.STAT_END:
                m_Status = E_BASIC_STAT.STAT_CLEAR_EVT;
                if (m_EventOnEndCB != null)
                {
                    m_EventOnEndCB();
                }
                break;
        }
    }
}
