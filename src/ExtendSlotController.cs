/// <summary>
/// Buys one more bag cell for gear or techniques with N-coins: INIT asks the price, confirm buys,
/// and m_CustomCB is called once the cell is bought.
/// </summary>
public class ExtendSlotController : ChargeSceneBaseController
{
	/// <summary>
	/// The value is cast to int and sent as the request's type, for the price query and for the
	/// purchase.
	/// </summary>
	public enum E_EXTEND_TYPE {
		TYPE_GEARS = 0,
		TYPE_NINJUTSU = 1,
	}

	public UILabel m_NCoinNum;
	public UILabel m_SlotNum;
	public ChargeSceneModel.ReqFinishCb m_CustomCB;

	private E_EXTEND_TYPE m_Type = E_EXTEND_TYPE.TYPE_GEARS;

	public void SetType (E_EXTEND_TYPE type)
	{
		m_Type = type;
	}

	protected override void Update()
	{
		base.Update();
		// The base class does nothing with INIT, so the price query (query 1) is sent here once;
		// WAITING keeps later frames from sending it again.
		if (m_Status == E_BASIC_STAT.STAT_INIT) {
			m_SceneController.m_Model.RequestExtendSlot ((int)m_Type, 1, OnGotData);
			m_Status = E_BASIC_STAT.STAT_WAITING;
		}
	}

	void OnGotData()
	{
		// A lack of N-coins closes this dialog and opens the top-up prompt; any other error closes
		// it and shows a warning.
		if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_INSUFFICIENT_NCOIN) {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.InsuffientNCoin ();
		} else if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_OK) {
			m_NCoinNum.text = m_SceneController.m_Model.m_ExtendSlot.mcoin.ToString ();
			m_SlotNum.text = m_SceneController.m_Model.m_ExtendSlot.slot.ToString ();
			SetStatus (E_BASIC_STAT.STAT_IN);
		} else {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.ShowWarning (m_SceneController.m_Model.m_ErrorCode);
		}
	}

	private void OnPressConfirmExtend()
	{
		// Taps count only in NORMAL, so they do nothing while an animation runs; the purchase
		// (query 0) is sent and the dialog closes without waiting for the reply.
		if (m_Status == E_BASIC_STAT.STAT_NORMAL) {
			m_SceneController.m_SndCtrl.PlaySe("se_quit");
			m_SceneController.CloseCollider();
			m_SceneController.m_Model.RequestExtendSlot ((int)m_Type, 0, OnExtended);
			SetStatus(E_BASIC_STAT.STAT_OUT);
		}
	}

	private void OnPressCancelExtend()
	{
		m_SceneController.m_SndCtrl.PlaySe("se_quit");
		m_SceneController.CloseCollider();
		SetStatus(E_BASIC_STAT.STAT_OUT);
	}

	void OnExtended()
	{
		// m_CustomCB runs only when the purchase reply is E_OK; a failed purchase gets no message
		// from here.
		if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_OK && m_CustomCB != null) {
			m_CustomCB ();
		}
	}
}
