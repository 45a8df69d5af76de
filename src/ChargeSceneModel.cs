/*
 * Every public request passes its command, query flag, callback and name/value pairs to Post,
 * which fills the network argument and puts the callback in userObj. OnReply hides the loading
 * indicator, sets m_ErrorCode, and on success applies any owner data to the current player. It
 * then stores the reply in the field for its command, adds bought traps or shop items to the
 * inventory, and calls the callback according to its delegate type. The m_* fields keep the last
 * reply of each kind, and the dialogs read them from inside their callbacks.
 */
using NetworkUtils;

/// <summary>
/// The charge dialogs' requests. Each posts its command (query 1 asks the price, 0 buys), keeps
/// the reply and its MSG_ERR_CODE in m_ErrorCode, applies a purchase to the player (the harvest's
/// owner is applied by its dialog), then calls back.
/// </summary>
public class ChargeSceneModel
{
    public delegate void ReqFinishCb();
    public delegate void ReqTrapFinishCb(bool isSuccess, NvInventoryProxy.NvOverlappableItem item);

    public MSG_ERR_CODE m_ErrorCode = MSG_ERR_CODE.E_OK;
    public MsgRecoverEnergy m_RecoverInfo;
    public MsgHarvestCD m_HarvestCD;
    public MsgBuyTrap m_BuyTrap;
    public MsgShopBuy m_ShopBuy;
    public MsgExtendSlot m_ExtendSlot;

    /// <summary>
    /// mode 1 PVE, 2 PVP.
    /// </summary>
    public void RequestRecoverEnergy(int mode, int query, ReqFinishCb cb)
    {
        // The PVE or PVP mode is sent under the field name "type".
        Post(ENetworkCmd.eNC_MSG_RECOVER_ENERGY, query, cb, "type", mode);
    }

    public void RequestHarvestCD(int query, int bldg_id, int location, ReqFinishCb cb)
    {
        Post(ENetworkCmd.eNC_MSG_HARVEST_CD, query, cb, "bldg_id", bldg_id, "location", location);
    }

    public void RequestBuyTrap(int id, int num, int query, ReqTrapFinishCb cb)
    {
        Post(ENetworkCmd.eNC_MSG_BUY_TRAP, query, cb, "trap_id", id, "num", num);
    }

    public void RequestBuyMed(int id, int num, int query, ReqTrapFinishCb cb)
    {
        Post(ENetworkCmd.eNC_MSG_SHOP_BUY, query, cb, "item_id", id, "num", num);
    }

    /// <summary>
    /// type 0 gear cells, 1 technique cells (ExtendSlotController.E_EXTEND_TYPE).
    /// </summary>
    public void RequestExtendSlot(int type, int query, ReqFinishCb cb)
    {
        Post(ENetworkCmd.eNC_MSG_CHARA_EXTEND_SLOT, query, cb, "type", type);
    }

    private void Post(ENetworkCmd cmd, int query, System.Delegate cb, params object[] fields)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)cmd);
        arg.modifyField("query", query.ToString());
        // Fields come in name/value pairs; RequestHarvestCD(1, 5, 2, cb) sends query "1", bldg_id
        // "5" and location "2", and an odd last element is dropped.
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            arg.modifyField((string)fields[i], fields[i + 1].ToString());
        }
        arg.userObj = cb;
        NvNetworkHandler.getInstance().postCommand((uint)cmd, arg, OnReply, OnFailed);
    }

    private void OnReply(uint msgId, object obj, object userObj)
    {
        NvCommonUIManager commonUI = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        commonUI.ShowLoadingIndicator(false, true);

        MsgChargeReply msg = obj as MsgChargeReply;
        // A failed reply with err_code 0 becomes E_ERR_UNKNOWN, so a failure never reads as E_OK.
        m_ErrorCode = msg.isSuccess ? MSG_ERR_CODE.E_OK : (msg.err_code != 0 ? (MSG_ERR_CODE)msg.err_code : MSG_ERR_CODE.E_ERR_UNKNOWN);
        NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
        if (msg.isSuccess && msg.owner != null)
        {
            player.SetBaseData(msg.owner);
        }

        NvInventoryProxy.NvOverlappableItem item = null;
        switch ((ENetworkCmd)msgId)
        {
            case ENetworkCmd.eNC_MSG_RECOVER_ENERGY:
                m_RecoverInfo = msg as MsgRecoverEnergy;
                break;
            case ENetworkCmd.eNC_MSG_HARVEST_CD:
                m_HarvestCD = msg as MsgHarvestCD;
                break;
            case ENetworkCmd.eNC_MSG_BUY_TRAP:
                m_BuyTrap = msg as MsgBuyTrap;
                // With no trap in the reply the id is 0, and AddToInventory then returns null.
                item = AddToInventory(player, msg, m_BuyTrap.trap, m_BuyTrap.trap != null ? m_BuyTrap.trap.trap_id : 0);
                break;
            case ENetworkCmd.eNC_MSG_SHOP_BUY:
                m_ShopBuy = msg as MsgShopBuy;
                item = AddToInventory(player, msg, m_ShopBuy.purchased_item, m_ShopBuy.purchased_item != null ? m_ShopBuy.purchased_item.material_id : 0);
                break;
            case ENetworkCmd.eNC_MSG_CHARA_EXTEND_SLOT:
                m_ExtendSlot = msg as MsgExtendSlot;
                break;
        }

        // ReqFinishCb takes nothing; ReqTrapFinishCb, which buying medicine uses as well, gets the
        // success flag and the added entry, or null.
        if (userObj is ReqFinishCb)
        {
            (userObj as ReqFinishCb)();
        }
        else if (userObj is ReqTrapFinishCb)
        {
            (userObj as ReqTrapFinishCb)(msg.isSuccess, item);
        }
    }

    /// <summary>
    /// A bought stack (amount above 0) goes into the inventory; the entry after it is returned.
    /// </summary>
    private NvInventoryProxy.NvOverlappableItem AddToInventory(NvPlayer player, MsgBase msg, ItemCommonData bought, int id)
    {
        // Nothing is added for a failed reply, a missing stack, or an amount of zero or below.
        if (!msg.isSuccess || bought == null || bought.amount <= 0)
        {
            return null;
        }
        NvInventoryProxy inventory = player.GetProxy((int)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
        inventory.AddOrUpdateOverlappedItem(bought, msg.GetDictName(id), msg.GetDictDesc(id), msg.GetCommRes(id.ToString(), "0").res_filename);
        // The returned entry is looked up by id after the update, so it shows the stack's new
        // state.
        return inventory.FindMaterial(id);
    }

    /// <summary>
    /// No reply came: the dialog waiting for it stays as it is.
    /// </summary>
    private void OnFailed(uint msgId, string errMessage, object userObj)
    {
        (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).ShowLoadingIndicator(false, true);
        // The callback does not run here, and m_ErrorCode and the stored replies keep their
        // earlier values.
        Utility.DebugLogError("ChargeSceneModel: command " + msgId + " failed: " + errMessage);
    }
}
