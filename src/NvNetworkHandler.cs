/*
 * Registers each server command with its reply class and preset form fields, then sends commands
 * as forms through coroutines. A command's URL is the "ServerUrl" setting, or DEFAULT_SERVER_URL
 * when that is unset, followed by the command id written in decimal. The JSON reply is mapped onto
 * the registered class, and either the ok or the fail callback is given the caller's user object.
 * Ids waiting for a reply are tracked so that postCommandSafe can skip a second send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// Posts commands to the game server as forms and maps each JSON reply onto the command's reply
/// class. The server address is the "ServerUrl" setting.
/// </summary>
public class NvNetworkHandler : Singlton
{
    /// <summary>
    /// Used as the server address only when the "ServerUrl" setting is not present.
    /// </summary>
    public const string DEFAULT_SERVER_URL = "http://127.0.0.1:8090/";

    /// <summary>
    /// Filled in Awake, so commands must be registered before any post can use their preset fields
    /// or reply class.
    /// </summary>
    private Dictionary<uint, NetworkCommand> mCommands = new Dictionary<uint, NetworkCommand>();

    /// <summary>
    /// An id is added on each post and one occurrence is removed when that post's reply or error
    /// arrives, so two posts of the same id put it here twice.
    /// </summary>
    private List<uint> mPending = new List<uint>();

    public static NvNetworkHandler getInstance()
    {
        return getInstance("NvNetworkHandler") as NvNetworkHandler;
    }

    void Awake()
    {
        // Several ids share a reply class (for example MsgBase or MsgCharaCraft) and differ only
        // in URL and fields.
        addCommand(ENetworkCmd.eNC_MSG_CREATE_SESSION, "MsgWorldSession", "user_id", "token", "gamertag", "token_secret");
        addCommand(ENetworkCmd.eNC_MSG_AUTHORIZE, "MsgWorldAuth");
        addCommand(ENetworkCmd.eNC_MSG_PROD_CHK, "MsgWorldProdChk");
        addCommand(ENetworkCmd.eNC_MSG_SESSION, "MsgWorldSession");
        addCommand(ENetworkCmd.eNC_MSG_WORLD_LIST, "MsgWorldList");
        addCommand(ENetworkCmd.eNC_MSG_PLAYER_LOGIN, "MsgWorldPlayerLogin", "world_id");
        addCommand(ENetworkCmd.eNC_MSG_USER_STATUS, "MsgUserStatus");
        addCommand(ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, "MsgUserInventory");
        addCommand(ENetworkCmd.eNC_MSG_GET_WORLD_MAP, "MsgWorldMap");
        addCommand(ENetworkCmd.eNC_MSG_EXPLORE_DUNGEON, "MsgExploreDungeon", "dungeon_id");
        addCommand(ENetworkCmd.eNC_MSG_FIGHT_ROUND, "MsgFightRound");
        addCommand(ENetworkCmd.eNC_MSG_PK_Battle, "MsgPKRound");
        // The training battle reply is read with the same class as exploring a dungeon.
        addCommand(ENetworkCmd.eNC_MSG_TRAIN_BATTLE, "MsgExploreDungeon");
        addCommand(ENetworkCmd.eNC_MSG_SIGNDATA, "MsgSignData");
        addCommand(ENetworkCmd.eNC_MSG_SIGNDAILY, "MsgBase");
        addCommand(ENetworkCmd.eNC_MSG_SIGNAGAIN, "MsgBase");
        addCommand(ENetworkCmd.eNC_MSG_SIGNGIFT, "MsgSignGift");
        addCommand(ENetworkCmd.eNC_MSG_SIGNGIFTWEEK, "MsgSignGift");
        addCommand(ENetworkCmd.eNC_MSG_GET_REWARD_LIST, "MsgRewardList");
        addCommand(ENetworkCmd.eNC_MSG_USE_REWARD, "MsgUseReward", "reward_id");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_AREA, "MsgRaidBossArea");
        addCommand(ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS, "MsgTrigRaidBoss");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSSLIST, "MsgRaidBossList");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSSDETAIL, "MsgRaidBossDetail");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_GIVEUP, "MsgBase");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_BATTLE, "MsgRaidBossBattle");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_REWARD, "MsgRaidBossReward");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD, "MsgRaidBossGuildInfo");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_PLAYER, "MsgRaidBossPlayerInfo");
        addCommand(ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD_MEMBER, "MsgRaidBossGuildMemberInfo");
        addCommand(ENetworkCmd.eNC_MSG_CHAT_GET_MSG, "MsgChatData", "channel");

        // equipment tab
        addCommand(ENetworkCmd.eNC_MSG_CHARA_LIST, "MsgCharaList", "player_id");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_EQUIP_PUT_ON, "MsgCharaEquip", "equip_id", "equip_reg_date", "chara_id", "chara_reg_date");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_EQUIP_TAKE_OFF, "MsgCharaEquip", "equip_id", "equip_reg_date", "chara_id", "chara_reg_date");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_EQUIP_STRENGTHEN, "MsgCharaEquip", "equip_id", "reg_date", "mode");
        // techniques tab
        addCommand(ENetworkCmd.eNC_MSG_CHARA_CRAFT_PUT_ON, "MsgCharaCraft", "craft_id", "craft_reg_date", "chara_id", "chara_reg_date", "chara_slot");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_CRAFT_TAKE_OFF, "MsgCharaCraft", "craft_id", "craft_reg_date", "chara_id", "chara_reg_date");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_CRAFT_STRENGTHEN, "MsgCharaCraft", "craft_id", "reg_date", "mode");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_CRAFT_EXCHANGE, "MsgCharaCraft", "craft_id1", "craft_reg_date1", "craft_id2", "craft_reg_date2");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_CRAFT_CHANGE_SLOT, "MsgCharaCraft", "craft_id", "craft_reg_date", "chara_slot");
        // shop
        addCommand(ENetworkCmd.eNC_MSG_SHOP_ITEM_LIST, "MsgShopItemList");
        addCommand(ENetworkCmd.eNC_MSG_IN_SHOP_BUY, "MsgInShopBuy", "good_id", "num", "event_id");
        addCommand(ENetworkCmd.eNC_MSG_SHOP_SELL, "MsgUserStatus", "item_id", "reg_date", "num");
        // rivals
        addCommand(ENetworkCmd.eNC_MSG_CHALLENGE_BILLBOARD, "MsgChallengeBillboard");
        // charge dialogs
        addCommand(ENetworkCmd.eNC_MSG_RECOVER_ENERGY, "MsgRecoverEnergy", "type", "query");
        addCommand(ENetworkCmd.eNC_MSG_HARVEST_CD, "MsgHarvestCD", "bldg_id", "location", "query");
        addCommand(ENetworkCmd.eNC_MSG_BUY_TRAP, "MsgBuyTrap", "trap_id", "num", "query");
        addCommand(ENetworkCmd.eNC_MSG_SHOP_BUY, "MsgShopBuy", "item_id", "num", "query");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_EXTEND_SLOT, "MsgExtendSlot", "type", "query");
        // item bag
        addCommand(ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM, "MsgItemReward", "item_id");
        addCommand(ENetworkCmd.eNC_MSG_GET_REWARD_BY_MULTI_ITEM, "MsgItemReward", "item_id", "num");
        // building list
        addCommand(ENetworkCmd.eNC_MSG_GET_BLDG_LIST, "MsgBuildingList");
        addCommand(ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS, "MsgBuildingRequirements", "bldg_id");
        addCommand(ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT, "MsgBuildingConstruct", "bldg_id", "location");
        // scroll crafting
        addCommand(ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST, "MsgCharaScrollList", "scroll_type");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_EQUIP, "MsgCharaScrollUse", "scroll_id");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_CRAFT, "MsgCharaScrollUse", "scroll_id");
        addCommand(ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_FUSE, "MsgCharaScrollUse", "scroll_id");
        addCommand(ENetworkCmd.eNC_MSG_DUNGEON_AVAIL, "MsgDungeonAvail", "dungeon_id");
    }

    /// <summary>
    /// Fields start as empty strings for callers to fill in; registering the same id again replaces
    /// the earlier command.
    /// </summary>
    private void addCommand(ENetworkCmd id, string runtimeClass, params string[] fields)
    {
        NetworkCommand cmd = new NetworkCommand();
        cmd.m_id = (uint)id;
        // The URL part is just the numeric id, so the server path for a command follows its enum
        // value.
        cmd.m_url = ((uint)id).ToString();
        cmd.m_runtimeClass = runtimeClass;
        cmd.m_arg = new NetworkArgument();
        foreach (string field in fields)
        {
            cmd.m_arg.addField(field, string.Empty);
        }
        mCommands[cmd.m_id] = cmd;
    }

    /// <summary>
    /// A copy of the command's preset fields, for the caller to fill in.
    /// </summary>
    public NetworkArgument queryNetworkArgument(uint msgId)
    {
        NetworkCommand cmd;
        if (mCommands.TryGetValue(msgId, out cmd))
        {
            // The preset is cloned so that filling in one request's fields leaves the stored
            // template empty for the next.
            return cmd.m_arg.clone();
        }
        // An unregistered id gets an argument with no fields, and post then sends it to the id's
        // own number with MsgBase as the reply type.
        return new NetworkArgument();
    }

    public void postCommand(uint msgId, NetworkGenericCallback okCallback, NetworkGenericErrorCallback failCallback)
    {
        postCommand(msgId, queryNetworkArgument(msgId), okCallback, failCallback);
    }

    public void postCommand(uint msgId, NetworkArgument arg, NetworkGenericCallback okCallback, NetworkGenericErrorCallback failCallback)
    {
        // Recorded before the coroutine starts, so a postCommandSafe call that comes straight
        // after sees this command as pending.
        mPending.Add(msgId);
        StartCoroutine(post(msgId, arg, okCallback, failCallback));
    }

    /// <summary>
    /// The raid model's form with a flag; no caller shows what the flag changes, so the command is
    /// posted as the four-argument form posts it.
    /// </summary>
    public void postCommand(uint msgId, NetworkArgument arg, NetworkGenericCallback okCallback, NetworkGenericErrorCallback failCallback, bool flag)
    {
        postCommand(msgId, arg, okCallback, failCallback);
    }

    /// <summary>
    /// Like postCommand, but a command that is still waiting for its reply is not sent again.
    /// </summary>
    public void postCommandSafe(uint msgId, NetworkArgument arg, NetworkGenericCallback okCallback, NetworkGenericErrorCallback failCallback)
    {
        // Only the id is checked, not the arguments, so a second request for the same command with
        // other fields is also dropped.
        if (mPending.Contains(msgId))
        {
            Utility.DebugLogWarning("NvNetworkHandler: command " + msgId + " is still pending");
            return;
        }
        postCommand(msgId, arg, okCallback, failCallback);
    }

    private IEnumerator post(uint msgId, NetworkArgument arg, NetworkGenericCallback okCallback, NetworkGenericErrorCallback failCallback)
    {
        NetworkCommand cmd;
        string url = msgId.ToString();
        Type replyType = typeof(MsgBase);
        if (mCommands.TryGetValue(msgId, out cmd))
        {
            url = cmd.m_url;
            // The reply class is found by name in the assembly that holds MsgBase.
            replyType = typeof(MsgBase).Assembly.GetType(cmd.m_runtimeClass);
        }

        WWW www = new WWW(PlayerPrefs.GetString("ServerUrl", DEFAULT_SERVER_URL) + url, arg.toWWWForm());
        yield return www;
        // Cleared as soon as the transfer ends, before parsing, so a failed or unparsable reply
        // also frees the id for postCommandSafe.
        mPending.Remove(msgId);

        object reply = null;
        string error = www.error;
        if (error == null)
        {
            try
            {
                // A reply that cannot be mapped onto the class is treated like a transfer error,
                // and the exception's message goes to the fail callback.
                reply = JsonMapperExtend.ToObject(replyType, www.text);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        // Exactly one callback runs: fail with the error text, or ok with the mapped reply; a
        // missing callback for that outcome means nothing is called.
        if (error != null)
        {
            Utility.DebugLogError("NvNetworkHandler: command " + msgId + " failed: " + error);
            if (failCallback != null)
                failCallback(msgId, error, arg.userObj);
        }
        else if (okCallback != null)
        {
            okCallback(msgId, reply, arg.userObj);
        }
    }
}
