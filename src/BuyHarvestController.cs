/// <summary>
/// Quotes and pays to skip a building's harvest cooldown. SetBldgData must run before STAT_INIT,
/// because that state reads m_BuildingData to send RequestHarvestCD with a first argument of 1.
/// OnGotData then shows the building name, the cost and the cooldown in minutes. Confirming sends
/// the request with 0, and OnSuccessBrought updates the player's base data and clears the selected
/// structure's gather counter. Tutorial hooks fire on open and on confirm.
/// </summary>
public class BuyHarvestController : ChargeSceneBaseController
{
	public UILabel m_ConsName;
	public UILabel m_NCoinNum;
	public UILabel m_CoolDownTimeNum;
	private BuildingData m_BuildingData;
	private int m_Time;
	private string m_StrConsName;

	private void OnPressConfirmHarvest()
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_quit");
		m_SceneController.CloseCollider();
		m_SceneController.m_Model.RequestHarvestCD(0,m_BuildingData.bldg_id, m_BuildingData.location, OnSuccessBrought);
		SetStatus(E_BASIC_STAT.STAT_OUT);

		// Tutorial listener
		NvTutorial cur = NvTutorialManager.getInstance ().CurrentTutorial;
		if (cur != null) {
			cur.TutorialAccessCreate ();
		}
	}

	private void OnPressCancelHavest()
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_quit");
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
		} else if (m_Status == E_BASIC_STAT.STAT_IN_ING) {
			// Tutorial listener
			NvTutorial cur = NvTutorialManager.getInstance ().CurrentTutorial;
			if (cur != null) {
				cur.TutorialAccessClose ();
			}
		} else if (m_Status == E_BASIC_STAT.STAT_INIT) {
			m_SceneController.m_Model.RequestHarvestCD(1,m_BuildingData.bldg_id, m_BuildingData.location, OnGotData);
			// STAT_WAITING stops the quote from being re-sent each frame.
			m_Status = E_BASIC_STAT.STAT_WAITING;
		}
	}

	void OnGotData()
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_enter");
		if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_INSUFFICIENT_NCOIN) {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.InsuffientNCoin ();
		} else if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_NO_NEED_CD) {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.ShowWarning(m_SceneController.m_Model.m_ErrorCode);
		} else if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_OK) {
			m_ConsName.text = string.Format((Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("BuildingName"), m_StrConsName);
			m_NCoinNum.text = m_SceneController.m_Model.m_HarvestCD.mcoin.ToString();
			// Integer division turns seconds into minutes, always at least 1. For example, 0 gives
			// 1, 90 gives 2 and 120 gives 3.
			m_CoolDownTimeNum.text = ((m_Time + 60) / 60).ToString();
			SetStatus(E_BASIC_STAT.STAT_IN);
		} else if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_HARVEST_FULL) {
			SetStatus (E_BASIC_STAT.STAT_END);
			m_SceneController.ShowWarning(m_SceneController.m_Model.m_ErrorCode);
		}
	}


	public void SetBldgData(BuildingData bldg, int time, string consName)
	{
		m_BuildingData = bldg;
		m_Time = time;

		m_StrConsName = consName;
	}

	void OnSuccessBrought ()
	{
		// Only a successful reply updates player data; failures are handled by nothing here.
		if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_OK) {
			NvPlayerManager.getInstance ().CurrentPlayer.SetBaseData (m_SceneController.m_Model.m_HarvestCD.building.owner);
			NvPlayerDataXChange pdxc = NvPlayerManager.getInstance ().CurrentPlayer.GetProxy ((int)NvProxy.EProxyType.ePT_PlayerDataXChange) as NvPlayerDataXChange;
			pdxc.LastSelectedStructure.ClearGatherCounter ();
		}
	}

}//end class
