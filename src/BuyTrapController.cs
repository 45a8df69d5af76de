/// <summary>
/// Quotes and buys traps or medicine items in a chosen quantity. In STAT_INIT the dialog shows the
/// loading indicator and requests a one-item quote with a third argument of 1. OnGotData fills the
/// name, description and icon, reads the player's current M coin and sets the unit price. The
/// stepper buttons change TrapNum by 1 or 10 and recompute TrapPrice as the unit price times the
/// count. Confirming checks the total against the saved coin count, then sends the real request
/// with 0 and m_CustomCB.
/// </summary>
public class BuyTrapController : ChargeSceneBaseController
{
	public E_BUY_TYPE m_BuyType;

	public enum E_BUY_TYPE{
		TRAP = 0,
		MED = 1,
	}

	private int m_ItemId;

	public ChargeSceneModel.ReqTrapFinishCb m_CustomCB;
	public UILabel m_TrapName;
	public UISprite m_PurchaseTitle;
	public UISprite m_TrapIcon;
	public UILabel m_TrapCost;
	public UILabel m_TrapDesc;
	public UILabel m_TrapNumLbl;

	/// <summary>
	/// Snapshot of the player's coin balance taken when the quote arrives, used for both the cost
	/// label and the confirm check.
	/// </summary>
	private int m_CurrentNcoin;
	private int m_TrapUnitPrice;
	/// <summary>
	/// Quantity to buy, never stepped below 1.
	/// </summary>
	private int m_TrapNum = 1;
	private int m_TrapPrice;

	public int ItemId {
		get {
			return m_ItemId;
		}
		set {
			if (m_ItemId != value) {
				m_ItemId = value;
			}
		}
	}

	/// <summary>
	/// The label is refreshed only when the value changes.
	/// </summary>
	public int TrapNum {
		get {
			return m_TrapNum;
		}
		set {
			if (m_TrapNum != value) {
				m_TrapNum = value;
				m_TrapNumLbl.text = m_TrapNum.ToString();
			}
		}
	}

	public int TrapPrice {
		get {
			return m_TrapPrice;
		}
		// Over budget, the price is wrapped in red colour markup. For example, a price of 300
		// against 250 coins shows "[ff0000]300[-]/250".
		set {
			m_TrapPrice = value;
			if(m_TrapPrice > m_CurrentNcoin) {
				m_TrapCost.text = "[ff0000]" + m_TrapPrice.ToString() + "[-]/" + m_CurrentNcoin.ToString();
			} else {
				m_TrapCost.text = m_TrapPrice.ToString() + "/" + m_CurrentNcoin.ToString();
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		switch (m_Status) {
		case E_BASIC_STAT.STAT_INIT:
			(Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).ShowLoadingIndicator (true);
			(Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).EnableBaffle (true);
			if (m_BuyType == E_BUY_TYPE.TRAP) {
				// The item comes from ItemId, but the confirm request uses the id returned in the
				// reply.
				m_SceneController.m_Model.RequestBuyTrap (ItemId, 1, 1, OnGotData);
				m_PurchaseTitle.spriteName = "purchaseTrap";
			} else if (m_BuyType == E_BUY_TYPE.MED) {
				m_SceneController.m_Model.RequestBuyMed (ItemId, 1, 1, OnGotData);
				m_PurchaseTitle.spriteName = "goumai";
			}
			m_Status = E_BASIC_STAT.STAT_WAITING;
			break;
		default:
			break;
		}
	}

	void PlusTrap()
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_click");
		NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
		NvInventoryProxy inventory = player.GetProxy((int)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
		
		
		// Increasing has no upper bound; affordability is checked only on confirm.
		++TrapNum;
		
		TrapPrice = m_TrapUnitPrice * TrapNum;

	}

	void PlusTenTrap()
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_click");
		NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
		NvInventoryProxy inventory = player.GetProxy((int)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
		
		TrapNum += 10;
		TrapPrice = m_TrapUnitPrice * TrapNum;
	}

	void DecreseTrap()
	{
		// The count must stay at least 1; at 1 the button only plays the unable sound.
		if (TrapNum-1 >= 1) {
			(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_click");
			--TrapNum;
			TrapPrice = m_TrapUnitPrice * TrapNum;
		} else {
			(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_unable");
		}
	}

	void DecreseTenTrap()
	{
		// For example, at 5 the minus-ten button refuses, because 5 - 10 is below 1.
		if (TrapNum-10 >= 1) {
			(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_click");
			TrapNum -= 10;
			TrapPrice = m_TrapUnitPrice * TrapNum;
		} else {
			(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_unable");
		}
	}
	
	void OnGotData(bool isSuccess, NvInventoryProxy.NvOverlappableItem item)
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_accept");
		if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_ERR_INSUFFICIENT_NCOIN) {
			Utility.DebugLog("==========>Error !!! m_SceneController.m_Model.m_ErrorCode");
			SetStatus(E_BASIC_STAT.STAT_END);
			m_SceneController.InsuffientNCoin();
		} else if (m_SceneController.m_Model.m_ErrorCode == MSG_ERR_CODE.E_OK) {
			if (m_BuyType == E_BUY_TYPE.TRAP) {
				// Resets the quantity to 1 before the price is set, so the first price equals one
				// unit.
				TrapNum = 1;
				m_TrapName.text = m_SceneController.m_Model.m_BuyTrap.GetDictName (m_SceneController.m_Model.m_BuyTrap.trap.trap_id);
				m_TrapDesc.text = m_SceneController.m_Model.m_BuyTrap.GetDictDesc (m_SceneController.m_Model.m_BuyTrap.trap.trap_id);
				m_CurrentNcoin = (Singlton.getInstance ("NvPlayerManager") as NvPlayerManager).CurrentPlayer.mCoin;
				m_TrapUnitPrice = m_SceneController.m_Model.m_BuyTrap.trap.mcoin;
				TrapPrice = m_TrapUnitPrice;
				m_TrapIcon.spriteName = m_SceneController.m_Model.m_BuyTrap.GetCommRes (m_SceneController.m_Model.m_BuyTrap.trap.trap_id.ToString (), "0").res_filename;
				SetStatus (E_BASIC_STAT.STAT_IN);
			} else if (m_BuyType == E_BUY_TYPE.MED) {
				TrapNum = 1;
				m_TrapName.text = m_SceneController.m_Model.m_ShopBuy.GetDictName (m_SceneController.m_Model.m_ShopBuy.purchased_item.material_id);
				m_TrapDesc.text = m_SceneController.m_Model.m_ShopBuy.GetDictDesc (m_SceneController.m_Model.m_ShopBuy.purchased_item.material_id);
				m_CurrentNcoin = (Singlton.getInstance ("NvPlayerManager") as NvPlayerManager).CurrentPlayer.mCoin;
				m_TrapUnitPrice = m_SceneController.m_Model.m_ShopBuy.purchased_item.mcoin;
				TrapPrice = m_TrapUnitPrice;
				m_TrapIcon.spriteName = m_SceneController.m_Model.m_ShopBuy.GetCommRes (m_SceneController.m_Model.m_ShopBuy.purchased_item.material_id.ToString (), "0").res_filename;
				SetStatus (E_BASIC_STAT.STAT_IN);
			}
		}
		// A failed request closes the collider whatever the error code was.
		if (!isSuccess) {
			m_SceneController.CloseCollider();
		}
	}

	private void OnPressConfirmBuyTrap()
	{
		NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
		NvInventoryProxy inventory = player.GetProxy((int)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
		NvLocalizationManager MsgInstance = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;

		// Too expensive hands off to the insufficient N coin dialog instead of sending the
		// purchase.
		if (m_TrapPrice > m_CurrentNcoin) {
			SetStatus(E_BASIC_STAT.STAT_END);
			m_SceneController.InsuffientNCoin();
		} else {
			(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_click");
			m_SceneController.CloseCollider();
			if (m_BuyType == E_BUY_TYPE.TRAP) {
				m_SceneController.m_Model.RequestBuyTrap (m_SceneController.m_Model.m_BuyTrap.trap.trap_id, TrapNum, 0, m_CustomCB);
			} else if (m_BuyType == E_BUY_TYPE.MED) {
				m_SceneController.m_Model.RequestBuyMed (m_SceneController.m_Model.m_ShopBuy.purchased_item.material_id, TrapNum, 0, m_CustomCB);
			}
			SetStatus(E_BASIC_STAT.STAT_OUT);
		}
	}
	
	private void OnPressCancelBuyTrap()
	{
		(Singlton.getInstance ("NvSoundController") as NvSoundController).PlaySe ("se_quit");
		m_SceneController.CloseCollider();

		SetStatus(E_BASIC_STAT.STAT_OUT);
	}
}//end class
