/// <summary>
/// Quotes and buys an energy recovery, for PvE or PvP. SetType picks the sprites, label and request
/// code, where 1 is PvE and 2 is PvP. Entering STAT_INIT sends RequestRecoverEnergy with a second
/// argument of 1, and OnGotData fills the cost and energy labels from m_RecoverInfo. Confirming
/// sends the same code with a second argument of 0 and m_CustomCb. Insufficient N coin and max
/// exceeded replies end the dialog and hand off to the scene controller.
/// </summary>
public class BuyEnergyController : ChargeSceneBaseController
{
	public UISprite m_EnergyTitle;
	public UISprite m_EnergySprite;
	public UILabel m_NCoinNum;
	public UILabel m_EnergyNum;
	public UILabel m_EnergyLbl;
	public ChargeSceneModel.ReqFinishCb m_CustomCb;

	public enum E_BUYTYPE{
		TYPE_PVP = 0,
		TYPE_PVE = 1,
	}

	/// <summary>
	/// PvE is used when SetType is never called.
	/// </summary>
	private E_BUYTYPE m_Type = E_BUYTYPE.TYPE_PVE;

	public void SetType (E_BUYTYPE type)
	{
		m_Type = type;
		switch (type) {
			case E_BUYTYPE.TYPE_PVE:
				m_EnergySprite.spriteName = "pveEnergy";
				m_EnergyTitle.spriteName = "pveEnergyLbl";
				m_EnergyLbl.text = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("PveEnergy");
				break;
			case E_BUYTYPE.TYPE_PVP:
				m_EnergySprite.spriteName = "pvpEnergy";
				m_EnergyTitle.spriteName = "pvpEnergyLbl";
				m_EnergyLbl.text = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("PvpEnergy");
				break;
		}
	}

	private void OnPressEnergyConfirm()
	{
		// Presses are ignored while the dialog is moving in or out.
		if (m_Status == E_BASIC_STAT.STAT_NORMAL) {
			m_SceneController.m_SndCtrl.PlaySe("se_quit");
			m_SceneController.CloseCollider();
			if (m_Type == E_BUYTYPE.TYPE_PVE) {
				m_SceneController.m_Model.RequestRecoverEnergy (1, 0, m_CustomCb);
			} else if (m_Type == E_BUYTYPE.TYPE_PVP) {
				m_SceneController.m_Model.RequestRecoverEnergy (2, 0, m_CustomCb);
			}
			SetStatus(E_BASIC_STAT.STAT_OUT);
		}
	}
	
	private void OnPressCancelBuyEnergy()
	{
		m_SceneController.m_SndCtrl.PlaySe("se_quit");
		m_SceneController.CloseCollider();

		SetStatus(E_BASIC_STAT.STAT_OUT);
	}

	protected override void Update()
	{
		base.Update();

		if(m_Status == E_BASIC_STAT.STAT_CLEAR_EVT) {
			m_EventOnEndCB -= m_SceneController.InsuffientNCoin;
		} else if (m_Status == E_BASIC_STAT.STAT_IN) {
			//do nothing
		} else if (m_Status == E_BASIC_STAT.STAT_INIT) {
			Utility.DebugLog ("XXXXXX=====> INIT");
			if (m_Type == E_BUYTYPE.TYPE_PVE) {
				m_SceneController.m_Model.RequestRecoverEnergy (1, 1, OnGotData);
			} else if (m_Type == E_BUYTYPE.TYPE_PVP) {
				m_SceneController.m_Model.RequestRecoverEnergy (2, 1, OnGotData);
			}
			// Moving to STAT_WAITING keeps the quote request from being sent every frame.
			m_Status = E_BASIC_STAT.STAT_WAITING;
		}
	}
	
	void OnGotData()
	{
		// The dialog ends first, so the insufficient N coin dialog replaces it.
		if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_INSUFFICIENT_NCOIN) {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.InsuffientNCoin ();
		} else if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_MAX_EXCEED) {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.ShowWarning (m_SceneController.m_Model.m_ErrorCode);
		} else {
			// Any error code other than the two above is treated as success and shows the quote.
			m_NCoinNum.text = m_SceneController.m_Model.m_RecoverInfo.mcoin.ToString ();
			m_EnergyNum.text = m_SceneController.m_Model.m_RecoverInfo.energy.ToString ();
			SetStatus (E_BASIC_STAT.STAT_IN);
		}
	}
}
