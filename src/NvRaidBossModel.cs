/*
 * Sends raid boss requests to the server and routes each reply to the dialogs that asked for it.
 * Every Request method clears the cached reply for its command, posts the command with OnOk and
 * OnError as handlers, and registers the calling dialog's callback under the command id. OnOk
 * caches a successful reply in m_MsgTable for GetMsg and invokes each registered callback;
 * otherwise it hands off to OnError, which sends OnMsgError to each dialog's GameObject. Both
 * paths end by dropping listen-once entries. initialize() must run before curRaidBossType is
 * assigned, because the setter writes into the battle manager it fetches.
 */
using UnityEngine;
using System.Collections.Generic;

public class NvRaidBossModel : ModelBase {

	public NvRaidBossView m_RaidBossView;
	
	//显示层
	public NvRaidBossController m_RaidBossCtr;

	private NvLocalizationManager mLocalMgr;
	private NvBattleManager m_BattleMgr;
	
	/// <summary>
	/// Backing field of curRaidBossType; assigning it directly skips the copy into the battle
	/// manager's Rb_type.
	/// </summary>
	public RaidBossType m_RealcurRaidBossType = RaidBossType.NORMAL;

	public RaidBossType lastRaidBossType = RaidBossType.NORMAL;	

	/// <summary>
	/// Latest successful reply per command; ClearMsg sets an entry to null, so GetMsg returns null
	/// both before any reply and after a new request for that command.
	/// </summary>
	private Dictionary<NetworkUtils.ENetworkCmd,MsgBase> m_MsgTable = new Dictionary<NetworkUtils.ENetworkCmd, MsgBase>();
	
	/// <summary>
	/// Message id to dialog to listener; a dialog has at most one listener per id, and inner maps
	/// are only emptied, never removed.
	/// </summary>
	private Dictionary<uint,Dictionary<NvRaidDlgBase,ListenItem>> m_RequestDlg = new Dictionary<uint, Dictionary<NvRaidDlgBase, ListenItem>>();
   
	public RaidBossType curRaidBossType
	{
		get { return m_RealcurRaidBossType; }
		set { m_RealcurRaidBossType = value;
			// Mirrors the type into the battle manager as its int value; throws
			// NullReferenceException if initialize() has not yet set m_BattleMgr.
			m_BattleMgr.Rb_type = (int)m_RealcurRaidBossType;
		}
	}

	public void initialize()
	{
		m_BattleMgr = Singlton.getInstance("NvBattleManager") as NvBattleManager;	
		m_RaidBossCtr = Controller as NvRaidBossController;
		mLocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
		
		// If Controller is not an NvRaidBossController, m_RaidBossView stays unset and only an
		// error is logged.
		if(m_RaidBossCtr!=null)
		{
			m_RaidBossView = m_RaidBossCtr.findView("NvRaidBossView") as NvRaidBossView;
		}
		else
		{
            Utility.DebugLogError("Check it!! ");
		}
		
	}
	
	/// <summary>
	/// A null dialog registers nothing, so its reply is only cached. Registering the same dialog
	/// again for the same id reuses its ListenItem and overwrites the callback and once flag, so
	/// the last registration wins.
	/// </summary>
	private void AddListenDlg(uint msgid,NvRaidDlgBase dlgbase,delegateOnReceiveMsg callback,bool IsListenOnce = true)
	{
		if(dlgbase != null)
		{
			if(!m_RequestDlg.ContainsKey(msgid))
			{
				m_RequestDlg[msgid] = new Dictionary<NvRaidDlgBase,ListenItem>();
			}
			
			if(!m_RequestDlg[msgid].ContainsKey(dlgbase))
			{
				ListenItem mItem = new ListenItem();
				m_RequestDlg[msgid][dlgbase] = mItem;
			}
			
			m_RequestDlg[msgid][dlgbase].callback = callback;
			m_RequestDlg[msgid][dlgbase].m_IsListenOnce = IsListenOnce;
		}

	}
		
	//清除某个上传数据的状态
	private void ClearMsg(NetworkUtils.ENetworkCmd msgid)
	{
		if(m_MsgTable.ContainsKey(msgid))
		{
			// Sets null instead of removing, and does nothing for an id never stored; either way
			// GetMsg then returns null.
			m_MsgTable [msgid] = null;
		}
	}
	
	//设置某个上传数据的状态
	private void SetMsgToTable(MsgBase msg,NetworkUtils.ENetworkCmd msgid)
	{
		// Overwrites any earlier reply for the id.
		m_MsgTable[msgid] = msg;
	}
	
	#region 注册Message
	
	
	/// <summary>
	/// Receives the raw reply object exactly as OnOk got it, not the MsgBase cast.
	/// </summary>
	public delegate void delegateOnReceiveMsg(object msg);	
	//请求战场
	public void RequestRaidBossArea(NvRaidDlgBase dlgbase,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		// Clearing first makes IsReceiveRaidBossArea false until this request's successful reply
		// arrives.
		ClearMsg( NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_AREA );
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		// Every request except the three rank requests sends the current raid type as its integer
		// value.
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_AREA, args, OnOk, OnError);
		
		// Registered only after postCommand returns, so a reply handled synchronously inside
		// postCommand would find no listener for this dialog; every request below uses the same
		// order.
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_AREA,dlgbase,callback,IsListenOnce);
	}	
	
		
	//触发战场
	public void RequestTrigRaidBoss(NvRaidDlgBase dlgbase,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		ClearMsg( NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS );		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS, args, OnOk, OnError);
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS,dlgbase,callback,IsListenOnce);
	}
	
	//请求战场boss列表
	public void RequestRaidBossList(NvRaidDlgBase dlgbase,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSLIST);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSLIST,args, OnOk, OnError);
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSLIST,dlgbase,callback,IsListenOnce);

	}
	
	//请求战场boss详细
	public void RequestRaidBossDetail(NvRaidDlgBase dlgbase,int BossId,delegateOnReceiveMsg callback, bool IsListenOnce = true) 
	{		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSDETAIL);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		// instance_id carries the BossId argument.
		args.addField("instance_id", BossId.ToString());
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSDETAIL,args, OnOk, OnError);
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSDETAIL,dlgbase,callback,IsListenOnce);
	}
		
	//请求放弃战场boss
	public void RequestRaidBossGiveUp(NvRaidDlgBase dlgbase,int BossId,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_GIVEUP);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("instance_id", BossId.ToString());
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_GIVEUP,args, OnOk, OnError);
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_GIVEUP,dlgbase,callback,IsListenOnce);
	}
		
	//请求战场boss战斗
	public void RequestRaidBossBattle(NvRaidDlgBase dlgbase,int bossinstanceid,int challengeBossType,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_BATTLE);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("instance_id", bossinstanceid.ToString());
		// challengeBossType goes in the type field, separate from rb_type.
		args.addField("type", challengeBossType.ToString());
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_BATTLE,args, OnOk, OnError);		
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_BATTLE,dlgbase,callback,IsListenOnce);
	}
	
	//请求使用好友类型 友情概率
	public void RequestRaidBossFriendGreet(NvRaidDlgBase dlgbase,string checksum,delegateOnReceiveMsg callback,bool IsListenOnce = true)
	{
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS_FRIEND_GREET);
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		// checksum is passed through unchanged.
		args.addField("checksum", checksum);
		args.addField("rb_type", ((int)curRaidBossType).ToString());

		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS_FRIEND_GREET,args, OnOk, OnError, false);		

		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS_FRIEND_GREET,dlgbase,callback,IsListenOnce);
	}
	
		
	//请求使用密谈
	public void RequestRaidBossSecretPurchase(NvRaidDlgBase dlgbase,string checksum,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS_SECRET_PURCHASE);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("checksum", checksum);
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		// Replies to this command reach OnOk with msgId 100008 and are cached under that number
		// cast to ENetworkCmd.
		NvNetworkHandler.getInstance().postCommand(100008u,args, OnOk, OnError, false);		
		
		AddListenDlg(100008u,dlgbase,callback,IsListenOnce);
	}	

		
	//个人报酬信息
	public void RequestRaidBossScore(NvRaidDlgBase dlgbase,int bossinstanceid,delegateOnReceiveMsg callback,bool IsListenOnce = true) 
	{		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_REWARD);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("instance_id", bossinstanceid.ToString());
		args.addField("rb_type", ((int)curRaidBossType).ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_REWARD,args, OnOk, OnError, false);		
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_REWARD,dlgbase,callback,IsListenOnce);
	}
	
	//公会伤害排行
	public void RequestRaidBossGuildRank(NvRaidDlgBase dlgbase,int page,int flag,delegateOnReceiveMsg callback,bool IsListenOnce = true)
	{
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		// Rank requests send fixed rb_type and score_type strings instead of curRaidBossType; the
		// guild and guild-member requests differ only in score_type and command id.
		args.addField("rb_type", 	"2");
		args.addField("score_type", "2");
		args.addField("page", 	 page.ToString());
		args.addField("get_info_flag", 	 flag.ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD,args, OnOk, OnError, false);		
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD,dlgbase,callback,IsListenOnce);
	}
	
	//公会成员伤害排行
	public void RequestRaidBossGuildMemberRank(NvRaidDlgBase dlgbase,int page,int flag,delegateOnReceiveMsg callback,bool IsListenOnce = true)
	{		
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD_MEMBER);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		args.addField("rb_type", 	"2");
		args.addField("score_type", "1");
		args.addField("page", 	 page.ToString());
		args.addField("get_info_flag", 	 flag.ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD_MEMBER,args, OnOk, OnError, false);		
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_GUILD_MEMBER,dlgbase,callback,IsListenOnce);
	}
	
	//个人伤害排行
	public void RequestRaidBossPlayerRank(NvRaidDlgBase dlgbase,int page, int flag, delegateOnReceiveMsg callback,bool IsListenOnce = true)
	{
		ClearMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_PLAYER);		
		
		NetworkUtils.NetworkArgument args = new NetworkUtils.NetworkArgument();
		
		// Player rank uses rb_type "1" where both guild ranks use "2".
		args.addField("rb_type", 	"1");
		args.addField("score_type", "1");
		args.addField("page", 	 page.ToString());
		args.addField("get_info_flag", 	 flag.ToString());
		
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_PLAYER,args, OnOk, OnError, false);		
		
		AddListenDlg((uint)NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_RANK_PLAYER,dlgbase,callback,IsListenOnce);
	}
	
	
	
	#endregion
		
	//如果有回调函数则回调，否则向此窗口发送消息
	public void OnOk(uint msgId, object obj, object userObj)
	{
		MsgBase mMsg = obj as MsgBase;
		{
			// An unknown id only logs; a successful reply is still cached below.
			if(!m_RequestDlg.ContainsKey(msgId) )
			{
				Utility.DebugLogError("===>>Check it !m_RequestDlg.ContainsKey(msgId): "+msgId);
			}

			{
				// A reply that is not a MsgBase throws here instead of being routed.
				if(mMsg.success==1)
				{
					// Cached before the callbacks run, so a callback can read it through GetMsg.
					SetMsgToTable(mMsg,(NetworkUtils.ENetworkCmd)msgId);	
					
					if(m_RequestDlg.ContainsKey(msgId))
					foreach(KeyValuePair<NvRaidDlgBase,ListenItem> mPair in m_RequestDlg[msgId])
					{
						// Keys that compare equal to null are skipped here, and since RemoveListen
						// also skips them, they stay registered.
						if(mPair.Key!=null)
							mPair.Value.callback(obj);													
					}				
								
				}
				else
				{
					// A reply whose success is not 1 goes to the error path and is not cached, so
					// GetMsg keeps returning null for the id.
					OnError(msgId,obj,userObj);
				}
			}
		}
		
		// Runs on both paths; after the error path OnError has already removed the listen-once
		// entries, so this pass finds none of them left.
		RemoveListen(msgId,obj,userObj);
	}
	
	/// <summary>
	/// Also the network error handler, so obj may be any payload; it is forwarded untouched inside
	/// MsgErrorInstance.
	/// </summary>
	public void OnError(uint msgId, object obj, object userObj)
	{
		if(!m_RequestDlg.ContainsKey(msgId) )	
		{
			Utility.DebugLogError("===>>Check it !m_RequestDlg.ContainsKey(msgId): "+msgId);
		}
		
		if(m_RequestDlg.ContainsKey(msgId))
		foreach(KeyValuePair<NvRaidDlgBase,ListenItem> mPair in m_RequestDlg[msgId])
		{
			if(mPair.Key!=null)
			{
				MsgErrorInstance mErrorInstance= new MsgErrorInstance();
				mErrorInstance.msgid = msgId;
				mErrorInstance.msg = obj;
				// Unity's SendMessage calls an OnMsgError method on the scripts of the dialog's
				// GameObject; registered callbacks are not invoked on errors.
				mPair.Key.gameObject.SendMessage("OnMsgError" ,mErrorInstance);										
			}
		}

		
		RemoveListen(msgId,obj,userObj);
	}

	//移除数据后移除消息监听
	private void RemoveListen(uint msgId, object obj, object userObj)
	{
		// Entries are copied into m_NewDlg first because removing from a Dictionary while
		// enumerating it throws InvalidOperationException. Only entries with m_IsListenOnce true
		// are dropped; a dialog registered with IsListenOnce false keeps receiving every later
		// reply for the id.
		if(m_RequestDlg .ContainsKey(msgId))
		{
			Dictionary<NvRaidDlgBase,ListenItem> m_NewDlg = new Dictionary<NvRaidDlgBase, ListenItem>();
			
			foreach(KeyValuePair<NvRaidDlgBase,ListenItem> mPair in m_RequestDlg[msgId])
			{
				m_NewDlg[mPair.Key] = mPair.Value;
			}
			
			foreach(KeyValuePair<NvRaidDlgBase,ListenItem> mPair in m_NewDlg)
			{
				if(mPair.Key!=null && mPair.Value.m_IsListenOnce)
				{
					m_RequestDlg[msgId].Remove(mPair.Key);
				}
					
			}			
		}

	}
	
	
	//当窗口被销毁时，需要移除监听
	public void RemoveDlgListen(NvRaidDlgBase dlg)
	{
		// Removes the dialog under every id whatever its once flag; each inner map is copied
		// before removal so it is not changed mid-enumeration, and the outer map is only read, so
		// its enumeration stays valid.
		Dictionary<NvRaidDlgBase,ListenItem> m_NewDlg = new Dictionary<NvRaidDlgBase, ListenItem>();
		
		foreach(Dictionary<NvRaidDlgBase,ListenItem> m_Item in m_RequestDlg.Values)
		{
			m_NewDlg.Clear();
			foreach(KeyValuePair<NvRaidDlgBase,ListenItem> mPair in m_Item)
			{
				m_NewDlg[mPair.Key] = mPair.Value;
			}
			
						
			foreach(KeyValuePair<NvRaidDlgBase,ListenItem> mPair in m_NewDlg)
			{
				if(mPair.Key == dlg)
					m_Item.Remove(mPair.Key);			
			}
		}
			
	}		
	
	public bool IsReceiveRaidBossArea()
	{
		// True while a successful area reply is cached and no later RequestRaidBossArea has
		// cleared it.
		return GetMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_AREA)==null?false:true;
	}
	
	//取得消息
	public MsgBase GetMsg(NetworkUtils.ENetworkCmd msgId)
	{
		MsgBase mBase=null;
		m_MsgTable .TryGetValue(msgId, out mBase);
		
		return mBase;
	}
	
	//消息错误处理，返回上一场景
	public void ReturnLastSceneMsgError()
	{
		SceneManager m_sceneManager = Singlton.getInstance("SceneManager") as SceneManager ;
		
		// Returns to the scene named in msPreSceneName.
		m_sceneManager.ChangeScene(m_sceneManager.msPreSceneName);		
		
	}
	
	//其他错误处理弹出倒标题
	public void OtherMsgError(int result, object userContext)
	{
		// Both arguments are ignored; every call goes to TitleScene.
		SceneManager m_sceneManager = Singlton.getInstance("SceneManager") as SceneManager ;		
		m_sceneManager.ChangeScene("TitleScene");	
	}
	
	
	//消息数据里取到 NvItemInfo-list
	private List<NvItemInfo> mRewardList = new List<NvItemInfo>();
	/// <summary>
	/// Returns the same mRewardList instance on every call, cleared and refilled, so a caller
	/// keeping an earlier result sees it replaced. Counters come first, each only when above zero:
	/// exp, gold, mcoin, maturity, PvE energy, PvP energy; then each non-empty list: material,
	/// equip, scroll, craft, item, trap, chara, pet. For example exp 50, gold 0 and material_list
	/// {"1001": amount 3} give two rows: exp 50, then the name and icon msg returns for 1001 with
	/// count 3.
	/// </summary>
	public List<NvItemInfo> UpdateRewardList(RewardBase mReward,MsgBase msg)
	{
		mRewardList.Clear();
		NvItemInfo	mInfo = new NvItemInfo();
		
		if(mReward.exp > 0)
		{					
			mInfo = new NvItemInfo();
			// Counter rows use localized names and fixed icon names; only list rows read msg, so
			// msg may be null when every list is null or empty.
			mInfo.itemName = mLocalMgr.GetValue("ExpNoComma");
			mInfo.iconName = "exp";
			mInfo.itemMaxNum = mReward.exp;
			mRewardList.Add(mInfo);
		}
		
		if(mReward.gold > 0)
		{
			mInfo = new NvItemInfo();
			mInfo.itemName = mLocalMgr.GetValue("GoldNoComma");
			mInfo.iconName = "money";
			mInfo.itemMaxNum = mReward.gold;
			mRewardList.Add(mInfo);
		}
		
		if(mReward.mcoin > 0)
		{
			mInfo = new NvItemInfo();
			mInfo.itemName =  mLocalMgr.GetValue("MCoin");
			mInfo.iconName = "mcoin";
			mInfo.itemMaxNum = mReward.mcoin;
			mRewardList.Add(mInfo);
		}
		
		if(mReward.maturity > 0)
		{
			mInfo = new NvItemInfo();
			mInfo.itemName = mLocalMgr.GetValue("MaturityNoComma");
			mInfo.iconName = "maturity";
			mInfo.itemMaxNum = mReward.maturity;
			mRewardList.Add(mInfo);
		}
			
		if(mReward.energy_pve > 0)
		{
			mInfo = new NvItemInfo();
			mInfo.itemName = mLocalMgr.GetValue("PveEnergy");
			mInfo.iconName = "Rice";
			mInfo.itemMaxNum = mReward.energy_pve;
			mRewardList.Add(mInfo);
		}
		
		if(mReward.energy_pvp > 0)
		{
			mInfo = new NvItemInfo();
			mInfo.itemName = mLocalMgr.GetValue("PvpEnergy");
			mInfo.iconName = "pvpEnergy";
			mInfo.itemMaxNum = mReward.energy_pvp;
			mRewardList.Add(mInfo);
		}

		if(mReward.material_list!=null && mReward.material_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.material_list)
			{				
				mInfo = new NvItemInfo();
				// Keys are item ids as strings; a non-numeric key makes int.Parse throw
				// FormatException, leaving mRewardList partly filled.
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.equip_list!=null && mReward.equip_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.equip_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.scroll_list!=null && mReward.scroll_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.scroll_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.craft_list!=null && mReward.craft_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.craft_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.item_list!=null && mReward.item_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.item_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.trap_list!=null && mReward.trap_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.trap_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.chara_list!=null && mReward.chara_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.chara_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				// Character and pet rows also store the parsed id in itemPrice.
				mInfo.itemPrice = int.Parse(mPair.Key);
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		if(mReward.pet_list!=null && mReward.pet_list.Count>0)
		{
			foreach(KeyValuePair<string,RewardItemBase> mPair in mReward.pet_list)
			{				
				mInfo = new NvItemInfo();
				mInfo.itemName = msg.GetDictName(int.Parse(mPair.Key));
				mInfo.iconName = msg.GetResIconName(int.Parse(mPair.Key));
				mInfo.itemPrice = int.Parse(mPair.Key);
				mInfo.itemMaxNum = mPair.Value.amount;
				mRewardList.Add(mInfo);
			}					
		}
		
		return mRewardList;
		
	}
	
	/// <summary>
	/// Per-dialog listener; when m_IsListenOnce is true, RemoveListen drops it after the first
	/// reply or error for its id.
	/// </summary>
	public class ListenItem
	{
		public bool m_IsListenOnce;
		public delegateOnReceiveMsg callback;
	}
	
	/// <summary>
	/// Argument of the OnMsgError message: the failed message id and its raw payload.
	/// </summary>
	public class MsgErrorInstance
	{
		public uint msgid;
		public object msg;
	}
}
