/*
 * Holds the local player's state as public fields that SetFeild writes by name through reflection,
 * and can report each write to NvPlayerManager. Awake creates two child objects carrying the mail
 * box and the activity manager. Proxy components are created on demand on this GameObject, one per
 * proxy type id from 0 to 31, cached in mProxySlots and given this player as Owner. Every
 * LateUpdate ticks a timer, and about every two seconds, once CostSettings is set, recomputes PvE
 * and PvP energy and the seconds left until the next recovery. SetBaseData copies server data in
 * and then restarts that timer.
 */
using System;
using System.Reflection;

using LitJson;
using UnityEngine;

/// <summary>
/// Lives on the player GameObject, which also carries every proxy component added by
/// GetOrCreateProxy.
/// </summary>
public class NvPlayer : MonoBehaviour {

	// 背包类型
    public enum E_EXTEND_SLOT_TYPE : int
    {        
        E_EQUIPMENT = 0,	// 装备
        E_NINJUTSU,			// 忍术
		E_CHARA_QUEUE,		// 角色队列
		
        /// <summary>
        /// Count of the slot types above: with entries starting at 0, it equals 3.
        /// </summary>
        _E_EXTEND_SLOT_NUM,
    };
	
	// local manager
    private NvActivityManager       mActsMgr;
    /// <summary>
    /// Created in Awake, so this and mActsMgr read null through their properties until Awake has
    /// run.
    /// </summary>
    private NvMailBox               mMailBox;
	
    public NvActivityManager ActsMgr
    {
        get { return mActsMgr; }
    }
	
    public NvMailBox MailBox
    {
        get { return mMailBox; }
    }
	
    void Awake()
    {
        // Each manager gets its own child with an identity local transform, so it sits exactly at
        // the player and is destroyed with it.
        GameObject objmail = new GameObject("MailBox");
        objmail.transform.parent = transform;
        objmail.transform.localPosition = Vector3.zero;
        objmail.transform.localRotation = Quaternion.identity;
        objmail.transform.localScale = Vector3.one;
        mMailBox = objmail.AddComponent<NvMailBox>();


        // 活动管理器
        GameObject objActs = new GameObject("ActivityMgr");
        objActs.transform.parent = transform;
        objActs.transform.localPosition = Vector3.zero;
        objActs.transform.localRotation = Quaternion.identity;
        objActs.transform.localScale = Vector3.one;

        mActsMgr = objActs.AddComponent<NvActivityManager>();
    }
	
    #region local file status

    /// <summary>
    /// With isSet false this only reads the stored flag: a missing key is created as 0 and gives
    /// false, 1 gives true, and 0 or any other value gives false. With isSet true it stores 1 and
    /// returns false. For example, a first read of a new name gives false, and a read after a set
    /// call gives true.
    /// </summary>
    public bool checkLocalFileStatus(string name, bool isSet)
    {
        bool needDown = false;
        if (!isSet)
        {
            if (PlayerPrefs.HasKey(name))
            {
                if (PlayerPrefs.GetInt(name) == 0)
                {
                    needDown = false;
                }
                else if (PlayerPrefs.GetInt(name) == 1)
                {
                    needDown = true;
                }
            }
            else
            {
                PlayerPrefs.SetInt(name, 0);
                needDown = false;
            }
        }
        else
        {
            // Always true in this branch, so a set call always writes 1.
            if (isSet)
            {
                PlayerPrefs.SetInt(name, 1);
                needDown = false;
            }
        }
        return needDown;
    }
    #endregion

    #region Player attribute and status

    /// <summary>
    /// A bag counts as full once its capacity is no larger than the items in it: equip_slot 50 with
    /// equip_in_bag 50 gives true. Only equipment and ninjutsu are checked; any other type returns
    /// false.
    /// </summary>
    public bool isBagFull(E_SLOT_TYPE type)
    {
        bool isFull = false;
        switch (type)
        {
            case E_SLOT_TYPE.E_EQUIPMENT:
                if (equip_slot <= equip_in_bag)
                {
                    isFull = true;
                }
                break;
            case E_SLOT_TYPE.E_NINJUTSU:
                if (craft_slot <= craft_in_bag)
                {
                    isFull = true;
                }
                break;
            default:
                break;
        }

        return isFull;
    }
	
    #endregion
    /// <summary>
    /// Returns the local, possibly recomputed value rather than the server baseline; types other
    /// than PvE and PvP give 0.
    /// </summary>
    public int GetCurrentEnergy(E_ENERGY_TYPE type)
    {
        int energy = 0;
        switch (type)
        {
            case E_ENERGY_TYPE.E_PVE:
                energy = this.energy;
                break;
            case E_ENERGY_TYPE.E_PVP:
                energy = this.energy_pvp;
                break;
            default:
                break;
        }
        return energy;
    }
	
    public void ClearProxyDataListeners(int proxyid)
    {
        // Ids outside 0 to 31 and slots that have no proxy yet are ignored, so this never creates
        // a proxy.
        if(proxyid >= 0 && proxyid < 32 &&
			mProxySlots[proxyid] != null)
        {
          	mProxySlots[proxyid].ClearPlayerDataListeners();
        }
    }
	
    /// <summary>
    /// Skips empty slots, so only proxies that were already created are cleared.
    /// </summary>
    public void ClearAllProxyDataListeners ()
    {
        foreach (NvProxy tmpProxy in mProxySlots)
        {
			if (tmpProxy != null)
			{
				tmpProxy.ClearPlayerDataListeners();
			}
        }
    }

    /// <summary>
    /// Looks up a public instance field on the runtime type by name; an unknown name only logs and
    /// changes nothing. The value must fit the field's type, since FieldInfo.SetValue does no
    /// conversion. The change is reported to NvPlayerManager with the old and the new value only
    /// while bChangeValueNotify is true.
    /// </summary>
    public void SetFeild(string feildName, System.Object feildValue)
    {
        FieldInfo field;
        field = this.GetType().GetField(feildName);
        if (field != null)
        {
            System.Object oldValue = field.GetValue(this);

            if (feildValue != oldValue)
            {
                if (feildName == "rankreal")
                {
                    Debug.LogError("===>>>>>>> SetFeild: " + feildName +
                    " feildValue: " + (int)feildValue);
                }
				
                field.SetValue(this, feildValue);
                if (bChangeValueNotify)
                {
                    NvPlayerManager.getInstance().ChangePlayerValue(this, feildName
				, oldValue, field.GetValue(this));
                }
            }
        }
        else
        {
            Utility.DebugLog("====== error: NvPlayer Feild:" + feildName + " not find!!!");
        }
    }

    /// <summary>
    /// Order matters: server_energy and server_energy_pvp copy energy and energy_pvp after they
    /// were just set, so they become the server baseline that UpdateOfflineEnergy builds on.
    /// </summary>
    public void SetBaseData(UserBaseData data)
    {
        SetFeild("playerName", data.nickname);
        SetFeild("userId", data.user_id);
        SetFeild("playerId", data.player_id);
        SetFeild("reg_date", data.reg_date);
        SetFeild("level", data.lv);
        SetFeild("money", data.gold);
        SetFeild("maturity", data.maturity);
        SetFeild("loginCombo", data.login_combo);
        SetFeild("energy", data.energy_pve);
        SetFeild("server_energy", energy);
        SetFeild("energy_pvp", data.energy_pvp);
        SetFeild("server_energy_pvp", energy_pvp);
        SetFeild("mCoin", data.mcoin);
        SetFeild("last_pvp", data.last_pvp);
        SetFeild("last_pve", data.last_pve);
        SetFeild("gender", data.gender);
        SetFeild("school", data.school);
        SetFeild("vip_lv", data.vip_lv);
        SetFeild("equip_slot", data.equip_slot);
        SetFeild("craft_slot", data.craft_slot);
        SetFeild("chara_slot", data.chara_slot);
        SetFeild("pet_slot", data.pet_slot);
        SetFeild("login_date", data.login_date);

        // Restarting the timer makes the next energy recompute wait a full interval after new
        // server data arrives.
        ClearRefreshTime();
    }
	
    /// <summary>
    /// The only public way to get a proxy; ids outside 0 to 31 give null instead of indexing past
    /// the 32 slots.
    /// </summary>
    public NvProxy GetProxy(int proxyid)
    {
        if (proxyid >= 0 && proxyid < 32)
        {
            return GetOrCreateProxy(proxyid);
        }
		
        return null;
    }
	
    /// <summary>
    /// The slot index is the NvProxy.EProxyType value, so each type maps to exactly one cached
    /// component. A new component is added to this GameObject on first request and reused
    /// afterwards. Owner is set only at creation.
    /// </summary>
    private NvProxy GetOrCreateProxy(int proxyid)
    {
        NvProxy ret = null;
		
        if (mProxySlots[proxyid] == null)
        {
            switch ((NvProxy.EProxyType)proxyid)
            {
                case NvProxy.EProxyType.ePT_Building:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvPlayerBuildingProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_PlayerData:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvPlayerDataProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_Inventory:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvInventoryProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_PlayerDataXChange:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvPlayerDataXChange>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaListData:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaListDataProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaEquipedListData:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaEquipDataProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaEquipListinBag:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaEquipListinBagProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaEquipPutOn:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaEquipPutOnProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaEquipTakeOff:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaEquipTakeOffProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaEquipSell:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaEquipSellProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaEquipStrengthen:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaEquipStrengthenProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaCraftedListData:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftDataProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaCraftListinBag:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftListinBagProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaCraftPutOn:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftPutOnProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaCraftTakeOff:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftTakeOffProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaCraftSell:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftSellProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaCraftStrengthen:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftStrengthenProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                 case NvProxy.EProxyType.ePT_CharaCraftExchange:
                     mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftExchangeProxy>();
                    ret = mProxySlots[proxyid];
                    break;
					
                case NvProxy.EProxyType.ePT_CharaCraftChangeSlot:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaCraftChangeSlotProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaScrollList:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaScrollListProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaScrollUse:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaScrollUseProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_Shop:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvShopProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
                case NvProxy.EProxyType.ePT_CharaExtendSlot:
                    mProxySlots[proxyid] = gameObject.AddComponent<NvCharaExtendSlotProxy>();
                    ret = mProxySlots[proxyid];
                    break;
				
					case NvProxy.EProxyType.ePT_Forming:
						mProxySlots[proxyid] = gameObject.AddComponent<NvFormingProxy>();
						ret = mProxySlots[proxyid];
						break;
				
				case NvProxy.EProxyType.ePT_DungeonAvail:
				{
					mProxySlots[proxyid] = gameObject.AddComponent<NvDungeonAvailProxy>();
					ret = mProxySlots[proxyid];
					break;
				}
				
				case NvProxy.EProxyType.ePT_ChallengeInit:
				{
					mProxySlots[proxyid] = gameObject.AddComponent<NvChallengeInitProxy>();
					ret = mProxySlots[proxyid];
					break;
				}
				
				case NvProxy.EProxyType.ePT_ChallengeBillboard:
				{
					mProxySlots[proxyid] = gameObject.AddComponent<NvChallengeBillboardProxy>();
					ret = mProxySlots[proxyid];
					break;
				}
						
				case NvProxy.EProxyType.ePT_GetReward:
				{
					mProxySlots[proxyid] = gameObject.AddComponent<NvGetRewardProxy>();
					ret = mProxySlots[proxyid];
					break;
				}

				case NvProxy.EProxyType.ePT_Reward:
				{
					mProxySlots[proxyid] = gameObject.AddComponent<NvRewardProxy>();
					ret = mProxySlots[proxyid];
					break;
				}
                case NvProxy.EProxyType.ePT_Collection:
                {
                    mProxySlots[proxyid] = gameObject.AddComponent<CollectionProxy>();
                    ret = mProxySlots[proxyid];
                    break;
                }
                case NvProxy.EProxyType.ePT_ReputeRanking:
                {
                    mProxySlots[proxyid] = gameObject.AddComponent<NvReputeRankingProxy>();
                    ret = mProxySlots[proxyid];
                    break;
                }
                case NvProxy.EProxyType.ePT_MoneyTree:
                {
                    mProxySlots[proxyid] = gameObject.AddComponent<NvMoneyTreeProxy>();
                    ret = mProxySlots[proxyid];
                    break;
                }
            }
			
            ret.Owner = this;
        }
        else
        {
            ret = mProxySlots[proxyid];
        }
		
        return ret;
    }

	
    /// <summary>
    /// Runs each frame after Update, which drives the timer-based energy recompute.
    /// </summary>
    void LateUpdate()
    {
        UpdateOfflineEnergy();
    }
	
    /// <summary>
    /// Zeroing the accumulator delays the next recompute by m_EnergyRecvTime seconds.
    /// </summary>
    public void ClearRefreshTime()
    {
        m_StartRecvTime = 0;
    }
	
    /*update offline energy*/
    private void UpdateOfflineEnergy()
    {		
        // Without cost settings there is nothing to compute, so energy stays as the server last
        // sent it.
        if (CostSettings == null)
        {
            return;
        }

       // Runs at most about once every m_EnergyRecvTime seconds; otherwise frame time is added up.
       if (m_StartRecvTime > m_EnergyRecvTime)
        {
            m_StartRecvTime = 0;

            // The recovery interval is padded by 20 seconds before dividing elapsed time. The
            // countdown below still uses the unpadded interval for its upper bound.
            int RecoverInterPvp		= CostSettings.recover_interval_pvp + 20;
            int RecoverInterPve		= CostSettings.recover_interval_pve + 20;
            int RecoverTimePvp 		= CostSettings.recover_time_energy_pvp;
            int RecoverTimePve 		= CostSettings.recover_time_energy_pve;
            int MaxEnergyPvp		= CostSettings.max_energy_pvp;
            int MaxEnergyPve		= CostSettings.max_energy_pve;

            int last_restore_time_pvp = last_pvp;
            int last_restore_time_pve = last_pve;

            // Energy is rebuilt from the server baseline each time, not added to the current
            // value, so repeated runs never count the same intervals twice. Energy already above
            // the cap is left unchanged.
            if (this.energy_pvp <= MaxEnergyPvp)
            {
                // Example: with a padded interval of 320, 1000 seconds since last_pvp and 1 energy
                // per interval, integer division gives 3 intervals, so energy_pvp becomes min(max,
                // server_energy_pvp + 3).
                this.energy_pvp = Mathf.Min(MaxEnergyPvp, this.server_energy_pvp + RecoverTimePvp
                                            * ((int.Parse(Utility.ConvertToUnixTimestamp(System.DateTime.Now).ToString()) - last_restore_time_pvp) / RecoverInterPvp));
            }

            // Seconds until the next point: with the same numbers, 1000 % 320 = 40 and an interval
            // of 300 gives 260, clamped into 0 to 300.
            m_PvpLeftTime = Mathf.Clamp(CostSettings.recover_interval_pvp - (int.Parse(Utility.ConvertToUnixTimestamp(System.DateTime.Now).ToString()) - last_restore_time_pvp) % RecoverInterPvp, 0, CostSettings.recover_interval_pvp);

            // Same rule for PvE, using server_energy and last_pve.
            if (this.energy <= MaxEnergyPve)
            {
                this.energy = Mathf.Min(MaxEnergyPve, this.server_energy + RecoverTimePve
                                        * ((int.Parse(Utility.ConvertToUnixTimestamp(System.DateTime.Now).ToString()) - last_restore_time_pve) / RecoverInterPve));
            }

            m_PveLeftTime = Mathf.Clamp(CostSettings.recover_interval_pve - (int.Parse(Utility.ConvertToUnixTimestamp(System.DateTime.Now).ToString()) - last_restore_time_pve) % RecoverInterPve, 0, CostSettings.recover_interval_pve);
        }
        else
        {
            m_StartRecvTime += Time.deltaTime;
        }
    }
	
    /// <summary>
    /// Raises rank by one, capped at 5: rank 5 stays 5.
    /// </summary>
    public void SetRankUp()
    {
        rank = rank + 1 > 5 ? 5 : rank + 1;
    }

    /// <summary>
    /// Reads -1 until the first recompute has run.
    /// </summary>
    public int PveLeftTime
    {
        get { return m_PveLeftTime; }
    }

    public int PvpLeftTime
    {
        get { return m_PvpLeftTime; }
    }

	#region fileds
    /// <summary>
    /// NonSerialized keeps Unity from saving or showing this field; the same holds for the server
    /// baselines below.
    /// </summary>
    [System.NonSerialized]
    public string player_user_id;           /*user_id from self facebook id*/

    /// <summary>
    /// Every field that SetBaseData names must stay public with the same name, because SetFeild
    /// finds fields by reflection and only logs when one is missing.
    /// </summary>
    public string playerName;           /*userNickname*/
    public int userId;
    public int playerId;
    public int reg_date;                /*user regist time*/
    public int level;                   /*userleverl*/
    public int money;                   /*user gold*/
    public int mCoin;                   /*mCoint*/
    public int maturity;                /*maturity value*/
    public int energy;                  /*pve energy value*/
    [System.NonSerialized]
    public int server_energy;
    public int energy_pvp;              /*pvp energy value*/
    [System.NonSerialized]
    public int server_energy_pvp;
    public int loginCombo;          /*login combo*/
    /// <summary>
    /// One slot per proxy type id; the 32 here is the bound that GetProxy and
    /// ClearProxyDataListeners check.
    /// </summary>
    private NvProxy[] mProxySlots = new NvProxy[32];

    //tmp item attribute
    public int max_chara_slot = 120;
    public int max_pet_slot = 120;
    public int equip_slot;
    public int craft_slot;
    public int chara_slot;
    public int pet_slot;
    /// <summary>
    /// Compared with equip_slot in isBagFull; nothing in SetBaseData sets it.
    /// </summary>
    public int equip_in_bag;
    /// <summary>
    /// Compared with craft_slot in isBagFull.
    /// </summary>
    public int craft_in_bag;
    public int dungeon_avail;

    public int exp;
    public int min_exp;
    public int max_exp = 1;

    public int max_battle_count = 1;
    /// <summary>
    /// Unix time in seconds of the last PvP restore; elapsed recovery is measured from it.
    /// </summary>
    public int last_pvp;
    /// <summary>
    /// PvE counterpart of last_pvp.
    /// </summary>
    public int last_pve;

    public int friendRequestNum;

    public int school;
    public int gender;
    public int vip_lv;
    /// <summary>
    /// Capped at 5 by SetRankUp.
    /// </summary>
    public int rank;

    public int main_quest_id;

    // login time
    public int login_date;
    // player guild
    public int guild_id;

    // setting
    public CostConst CostSettings;

    /// <summary>
    /// Seconds of frame time added up since the last recompute or reset.
    /// </summary>
    private float m_StartRecvTime = 0;

    /// <summary>
    /// Seconds of frame time between energy recomputes.
    /// </summary>
    private float m_EnergyRecvTime = 2f;

    /// <summary>
    /// Seconds until the next PvE point; -1 until first computed.
    /// </summary>
    private int m_PveLeftTime = -1;

    private int m_PvpLeftTime = -1;

    /// <summary>
    /// Off by default, so SetFeild changes stay silent until this is turned on.
    /// </summary>
    public bool bChangeValueNotify = false;

    #endregion
}
