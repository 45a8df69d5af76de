/*
 * Shows a turn-based battle and drives its UI. It subscribes to fight, dungeon, PK and training
 * messages through the fight controller and hands each one to that controller. It then turns the
 * controller's round data into preloaded effects and motions, into attacks and buffs queued on
 * each character's NvPlayerBattle, and into a chain of dialogs that are created on first use.
 * initialize must run first, since almost every method reads m_FightController, and InitUIForFight
 * must run before any dialog method, since they all go through m_DialogMgr. Two wait lists gate
 * readiness: emptying m_levelAdded sets m_IsLoadUISceneOver, and emptying m_WaitForPreload sets
 * m_IsPreLoadEfxNeed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LitJson;

// 显示类
public class NvFightView : ViewBase {
	// model and controller
	private NvFightModel m_FtModel = null;
	/// <summary>
	/// The base Controller cast in initialize. It holds the round data (m_FightRound), the received
	/// messages and the lookups from position and side to character objects that most methods here
	/// read.
	/// </summary>
	private NvFightController m_FightController = null;
	// UI COMPONENT
	public NvUIDialogManager			m_DialogMgr = null;		// the dialog manager
	
	/// <summary>
	/// Each dialog field here starts null and is filled by the CreateDialog callback the first time
	/// its open method runs. Later calls reuse the stored instance and only reopen the dialog by
	/// name.
	/// </summary>
	public NvUIBattleBegin              m_BattleBeginDlg=null;
	public NvUIBattleEnd				m_BattleEndDlg = null;
	public NvUIBattleBossFightEnd       m_BattleBossFightEndDlg=null;
	
	public NvUIBattleBossHelperShowDlg  m_BattleBossHelperShowDlg=null;
	public NvUIBattleReward             m_BattleReward = null;
	public NvUIBattleResurrection		m_BattleResurrection = null;
	public NvUIHelpAttackDlg			m_HelpAttackDlg = null;
	public NvUIBattleFirstAttackShow	m_BattleFirstAtkShowDlg = null;
	public NvUIBattleHudDlg				m_BattleHudDlg = null;
	public NvUIBattlePetShow			m_BattlePetShow = null;
	public NvUIBattleSkip				m_BattleSkip = null;
	
	/// <summary>
	/// Cached by GetShake, which refreshes it on every call while a SceneCamera object exists.
	/// </summary>
	public ShakeCamera                  m_Shake = null;
	
	/// <summary>
	/// Fetched from the singleton registry in initialize, whether or not the controller cast
	/// succeeded.
	/// </summary>
	public NvCameraEfxController        m_CameraEfxCtr = null;

	/// <summary>
	/// Becomes true in OnLoadEfx once the last effect id waiting in m_WaitForPreload reports
	/// loaded. Nothing in this class sets it back to false.
	/// </summary>
	public bool                 m_IsPreLoadEfxNeed = false;

	/// <summary>
	/// Every effect id gathered by PreLoadParticesNeed, stored with the id as both key and value.
	/// ResetFight empties it.
	/// </summary>
	public Dictionary<int, int> m_ParticesId = new Dictionary<int, int>();

	/************  load UI************/
	private bool m_IsLoadUISceneOver = false;

	/// <summary>
	/// Effect ids whose PreLoadEfx callback is still outstanding. It is cleared at the start of
	/// each PreLoadParticesNeed run.
	/// </summary>
	private Dictionary<int, int> m_WaitForPreload = new Dictionary<int, int>();
	
	/// <summary>
	/// Stored by SetLinkScale so that ResetLinkScale, and therefore OnDestroy, undoes the scale
	/// only if it was actually applied.
	/// </summary>
	private NvGameUIManager m_gameUIManager = null;
	
	// -------------------------------------------------------
	// called by the controller
	// -------------------------
	private void initialize()
	{
		// The observers are registered only when Controller really is an NvFightController.
		// Otherwise m_FightController stays null and the message handlers are never hooked up.
		m_FightController = Controller as NvFightController;
		if (m_FightController!=null)
		{
			this.internal_initialize(m_FightController);
		}
		m_CameraEfxCtr = Singlton.getInstance("NvCameraEfxController") as NvCameraEfxController;
	}

	// -------------------------------------------------------
	// Initialize the display manager.
	// 1) initialize the model
	// 2) register data observers
	// -------------------------------------------------------
	private void internal_initialize( object userObj )
	{
		// The model is looked up by name. A failed cast leaves m_FtModel null, and DoOneAction
		// then refuses every action.
		m_FtModel = findModel("NvFightModel") as NvFightModel;
		NvFightController fightCtr = Controller as NvFightController;
		if (fightCtr!=null)
		{
			// Each network command maps to one handler below. The handlers only cast the payload
			// and forward it to the matching Receive method on the controller.
			fightCtr.registerDataObserver((uint)NetworkUtils.ENetworkCmd.eNC_MSG_FIGHT_ROUND,OnReceiveFightJson);
			fightCtr.registerDataObserver((uint)NetworkUtils.ENetworkCmd.eNC_MSG_EXPLORE_DUNGEON,OnReceiveDungeonJson);
			fightCtr.registerDataObserver((uint)NetworkUtils.ENetworkCmd.eNC_MSG_PK_Battle,OnReceivePKJson);
			fightCtr.registerDataObserver((uint)NetworkUtils.ENetworkCmd.eNC_MSG_TRAIN_BATTLE,OnReceiveTrainJson);
		}
		else
		{
			// Reached when Controller is not an NvFightController. No observers are registered, so
			// no battle message will reach this view.
			Utility.DebugLogError("Check it!! ");
		}
	}

	/// <summary>
	/// Requests the fight UI scene and records its name in m_levelAdded. OnLoadedScene removes the
	/// name and sets m_IsLoadUISceneOver once the list is empty, so any further scenes added the
	/// same way would also have to finish before IsLoadUIOK reports true.
	/// </summary>
	public void LoadUIScene()
	{
		// 设置场景 主场景
		SceneManager sceneMgr = Singlton.getInstance("SceneManager") as SceneManager;
		sceneMgr.AddScene("Scene_UI_Fight",OnLoadedScene);

		m_levelAdded.Add("Scene_UI_Fight");
	}

	/// <summary>
	/// SceneManager callback that receives the loaded scene's name. The ready flag is only set when
	/// the count reaches zero, and it is never cleared here.
	/// </summary>
	private void OnLoadedScene(string str)
	{
		Utility.DebugLog("Finish Load Scene: " + str);
		m_levelAdded.Remove(str);
		if(m_levelAdded.Count <= 0)
		{
			m_IsLoadUISceneOver = true;
		}
	}

	
	/// <summary>
	/// Names of scenes that were requested but have not yet reported loaded. The field is declared
	/// after the methods that use it.
	/// </summary>
	private List<string> m_levelAdded = new List<string>();

	//加载战斗中用到的 particle 存到Dictionary中
	public void PreLoadParticesNeed()
	{
		float t1 = Time.realtimeSinceStartup;
		
		// keyList maps a skill or buff id to a kind flag: 0 means look it up with GetSkillById, 1
		// means look it up with GetBuffById. Repeated ids collapse into one entry, and if the same
		// id appears with both kinds, the action seen last decides.
		Dictionary<int,int> keyList = new Dictionary<int, int>();
		NvSkillController skillctr = Singlton.getInstance("NvSkillController") as NvSkillController;
		NvEfxController efxCtr = Singlton.getInstance("NvEfxController") as NvEfxController;
		
		// 通过action type 获取skill id.  
		// action type == attack action_id=chara_id*10
		// attack太重要了。不需要解析了。然后放到key list中

		// 先解析出当前场景用到的skill id(也包含 buff 和 craft)
		// 之后更具skill 或者 craft 或者 buff 的id 找到相应的speff 和 heff 的id
		// 放到key list 中
		if (m_FightController.m_FightRound!=null && m_FightController.m_FightRound.round!=null && m_FightController.m_FightRound.round.Round!=null)
		{
			
			// Walks every action of every round. GetSkillIdByAttackType derives the id from
			// chara_id*10 for "attack" and uses action_id for "craft" and "buff"; any other type
			// gives 0.
			foreach (FightRoundBase round in m_FightController.m_FightRound.round.Round)
			{
				if (round!=null)
				{
					foreach (ActionClassBase act in round.action)
					{
						int skillid = act.action_id;
						
						skillid = GetSkillIdByAttackType(act.action_type,act.actor.chara_id,act.action_id);
						//  判断是否buff
						int type = (act.action_type == "buff") ? 1 : 0;
						if (type == 0)
						{
							SkillDesc skill = skillctr.GetSkillById(skillid);
							// An id with no skill descriptor is replaced by the job default. For
							// example, chara_id 3012 gives (3012/1000)*10000 = 30000. The fallback
							// is stored even if it has no descriptor either; the lookup in the
							// next loop then simply skips it.
							if (skill == null)
							{
								skillid = GetDefaultSkillIdByJob(act.actor.chara_id);
							}
							keyList[skillid] = 0;
						}
						else
						{
							keyList[skillid] = 1;
						}
					}
				}
			}
		}

		// 帮打技能
		if (m_FightController.m_FightRound != null)
		{
			NvBattleManager battleMgr = Singlton.getInstance("NvBattleManager") as NvBattleManager;
			
			// A helper on either side (rf_ours or rf_theirs) contributes its job's help-attack
			// skill only when its lv is above zero. It is stored with kind 0, so it is resolved as
			// a skill.
			if (m_FightController.m_FightRound.rf_ours != null && m_FightController.m_FightRound.rf_ours.lv > 0)
			{
				int skillid = battleMgr.GetHelpAttackSkillIdByJob(m_FightController.m_FightRound.rf_ours.school);
				keyList[skillid] = 0;
			}
			
			if (m_FightController.m_FightRound.rf_theirs != null && m_FightController.m_FightRound.rf_theirs.lv > 0)
			{
				int skillid = battleMgr.GetHelpAttackSkillIdByJob(m_FightController.m_FightRound.rf_theirs.school);
				keyList[skillid] = 0;
			}
		}

		// efxKeyList works as a set of effect ids, with key equal to value. A skill adds its
		// m_PreEfx, m_GoEfx and m_HitEfx, and a buff adds its m_ActionEfx and m_AttackEfx. Ids
		// without a descriptor add nothing.
		Dictionary<int,int> efxKeyList = new Dictionary<int, int>();
		foreach (int skillid in keyList.Keys)
		{
			// 取得 相应的 skill buff 或者 craft
			if (keyList[skillid]==0)
			{
				SkillDesc skill = skillctr.GetSkillById(skillid);
				if (skill!=null) 
				{
					efxKeyList[skill.m_PreEfx] = skill.m_PreEfx;
					efxKeyList[skill.m_GoEfx] = skill.m_GoEfx;
					efxKeyList[skill.m_HitEfx] = skill.m_HitEfx;
				}
			}
			else if (keyList[skillid]==1)
			{
				BuffDesc buff = skillctr.GetBuffById(skillid);
				if (buff!=null)
				{
					efxKeyList[buff.m_ActionEfx] = buff.m_ActionEfx;
					efxKeyList[buff.m_AttackEfx] = buff.m_AttackEfx;
				}
			}
		}
		
		// step 1    处理 特效包含特效事件的情况。将 keylist 包含的特效id的效果加进来
		List<int> keyList1 = new List<int>();
		// The keys are copied into keyList1 first because the loop below adds to efxKeyList, and
		// changing a Dictionary while enumerating its Keys throws InvalidOperationException. Only
		// one level is expanded: effects brought in by an event's m_AddEfx are not scanned for
		// events of their own.
		foreach (int efxid in efxKeyList.Keys)
		{
			keyList1.Add(efxid);
		}
		foreach (int efxid in keyList1)
		{
			EfxDesc efx = efxCtr.GetEfxDesc(efxid);
			if (efx!=null)
			{
				foreach (NvEfxEvent eveEfx in efx.m_EventList)
				{
					if (eveEfx.m_AddEfx!=null)
					{
						efxKeyList[eveEfx.m_AddEfx.m_EfxId] = eveEfx.m_AddEfx.m_EfxId;
					}
				}
			}
		}
		
		// step 2    从keylist 解析出 effkeylist(预加载相应的slot, effkeylist所包含的所有id)
		m_WaitForPreload.Clear();
		// Every id goes into m_ParticesId, but only ids that have an EfxDesc enter
		// m_WaitForPreload and get a PreLoadEfx request, so unknown ids never hold back the ready
		// flag. The id is registered before the request so that a callback arriving during
		// PreLoadEfx still finds it. If no id has a descriptor, this run never sets
		// m_IsPreLoadEfxNeed.
		foreach (int keyid in efxKeyList.Keys)
		{
			m_ParticesId[keyid] = keyid;
			// 确保一定加载到Slot 中.
			if (efxCtr.GetEfxDesc(keyid)!=null)
			{
				m_WaitForPreload[keyid] = keyid;
				efxCtr.PreLoadEfx(keyid,OnLoadEfx);
			}
		}
	}	

	// 加载战斗中用到的动画 存到Dictionary中
	public void PreLoadMotions()
	{
		// motionkeylist maps a chara_id to the set of motion ids that character will play.
		// deadlist collects every chara_id seen with battle_status -1 in any action.
		Dictionary<int,HashSet<int>> motionkeylist = new Dictionary<int,HashSet<int>>();
		HashSet<int> deadlist = new HashSet<int>();
		
		// 通过action type 获取skill id.  
		// action type == attack action_id=chara_id*10
		// attack太重要了。不需要解析了。然后放到key list中
		
		// 先解析出当前场景用到的skill id(也包含 buff 和 craft)
		// 之后更具skill 或者 craft 或者 buff 的id 找到相应的motion的id
		// 放到key list 中
		if (m_FightController.m_FightRound!=null && m_FightController.m_FightRound.round!=null && m_FightController.m_FightRound.round.Round!=null)
		{
			NvSkillController skillctr = Singlton.getInstance("NvSkillController") as NvSkillController;
			foreach (FightRoundBase round in m_FightController.m_FightRound.round.Round)
			{
				if (round!=null)
				{
					foreach (ActionClassBase act in round.action)
					{
						int skillid = act.action_id;
						// Same id derivation as the particle pass. Here, though, the job fallback
						// is looked up again, and if it is also unknown the action adds no motions
						// at all.
						skillid = GetSkillIdByAttackType(act.action_type,act.actor.chara_id,act.action_id);
						//  判断是否buff
						int type = (act.action_type == "buff") ? 1 : 0;
						if (type == 0)
						{
							SkillDesc skill = skillctr.GetSkillById(skillid);
							if (skill == null)
							{
								skillid = GetDefaultSkillIdByJob(act.actor.chara_id);
								skill = skillctr.GetSkillById(skillid);
							}
							
							if (skill!=null)
							{
								// The actor gets the skill's pre and go motions, and every target
								// gets its hit motion. Any participant with battle_status -1 also
								// gets motion 1003 and is recorded in deadlist, which the p1 and
								// p2 loops below consult.
								NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.actor.chara_id,skill.m_PreMotion);
								NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.actor.chara_id,skill.m_GoMotion);
								if (act.actor.battle_status==-1)
								{
									NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.actor.chara_id,1003);	
									deadlist.Add(act.actor.chara_id);
								}
								foreach (DefendersClassBase hurt in act.others)
								{
									NvGlobalFunc.AddValueToDicList(ref motionkeylist,hurt.chara_id,skill.m_HitMotion);
									if (hurt.battle_status==-1)
									{
										NvGlobalFunc.AddValueToDicList(ref motionkeylist,hurt.chara_id,1003);
										deadlist.Add(hurt.chara_id);
									}
								}
							}
						}
						else // buff
						{
							// Buffs use action_id directly. For buff actions this equals the id
							// GetSkillIdByAttackType returned, since that method passes buff ids
							// through unchanged.
							BuffDesc buff = skillctr.GetBuffById(act.action_id);
							if (buff!=null)
							{
								NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.actor.chara_id,buff.m_BeginMotion);
								if (act.actor.battle_status==-1)
								{
									NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.actor.chara_id,1003);	
									deadlist.Add(act.actor.chara_id);
								}
								
								if (act.others!=null)
								{
									foreach (DefendersClassBase hurt in act.others)
									{
										NvGlobalFunc.AddValueToDicList(ref motionkeylist,hurt.chara_id,buff.m_ActionHurtMotion);
										if (hurt.battle_status==-1)
										{
											NvGlobalFunc.AddValueToDicList(ref motionkeylist,hurt.chara_id,1003);
											deadlist.Add(hurt.chara_id);
										}
									}
								}
							}
						}
						
					}
				}
			}
			
			// All members of both sides get motions 1000 and 1001. Motion 1009 goes to p1 members
			// when IsWin is true and to p2 members when it is false, in both cases skipping anyone
			// in deadlist.
			bool IsWin = m_FightController.IsWin();
			// 把所有人的预动作和站立动作加进来
			// p1
			if (m_FightController.m_FightRound.p1!=null)
			{
				foreach (FightActorBase fa in m_FightController.m_FightRound.p1.Values)
				{
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,fa.chara_id,1000);
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,fa.chara_id,1001);
					if(IsWin && !deadlist.Contains(fa.chara_id))
					{
						NvGlobalFunc.AddValueToDicList(ref motionkeylist,fa.chara_id,1009);
					}
				}
			}
			
			// p2
			if (m_FightController.m_FightRound.p2 != null)
			{
				foreach (FightActorBase fa in m_FightController.m_FightRound.p2.Values)
				{
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,fa.chara_id,1000);
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,fa.chara_id,1001);
					if(!IsWin && !deadlist.Contains(fa.chara_id))
					{
						NvGlobalFunc.AddValueToDicList(ref motionkeylist,fa.chara_id,1009);
					}
				}
			}
			// 帮打技能
			NvBattleManager battleMgr = Singlton.getInstance("NvBattleManager") as NvBattleManager;
			NvCharacterController charaCtr = Singlton.getInstance("NvCharacterController") as NvCharacterController;
			
			if (m_FightController.m_FightRound.rf_ours != null && m_FightController.m_FightRound.rf_ours.lv > 0)
			{
				// Helpers are not listed in p1 or p2, so their character id comes from their
				// school and gender. The helper gets the help skill's pre and go motions, and
				// every member of p1 (for rf_ours) or p2 (for rf_theirs) gets its hit motion.
				int npccharaid = charaCtr.GetCharaIdByJobAndGender(m_FightController.m_FightRound.rf_ours.school,m_FightController.m_FightRound.rf_ours.gender);
				int skillid = battleMgr.GetHelpAttackSkillIdByJob(m_FightController.m_FightRound.rf_ours.school);

				SkillDesc skill = skillctr.GetSkillById(skillid);
				if (skill!=null)
				{
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,npccharaid,skill.m_PreMotion);
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,npccharaid,skill.m_GoMotion);
					foreach (KeyValuePair<string,FightActorBase> act in m_FightController.m_FightRound.p1)
					{
						NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.Value.chara_id,skill.m_HitMotion);
					}
				}
			}
			
			if (m_FightController.m_FightRound.rf_theirs != null && m_FightController.m_FightRound.rf_theirs.lv > 0)
			{
				int npccharaid = charaCtr.GetCharaIdByJobAndGender(m_FightController.m_FightRound.rf_theirs.school,m_FightController.m_FightRound.rf_theirs.gender);
				int skillid = battleMgr.GetHelpAttackSkillIdByJob(m_FightController.m_FightRound.rf_theirs.school);
				
				SkillDesc skill = skillctr.GetSkillById(skillid);
				if (skill != null)
				{
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,npccharaid,skill.m_PreMotion);
					NvGlobalFunc.AddValueToDicList(ref motionkeylist,npccharaid,skill.m_GoMotion);
					foreach (KeyValuePair<string,FightActorBase> act in m_FightController.m_FightRound.p2)
					{
						NvGlobalFunc.AddValueToDicList(ref motionkeylist,act.Value.chara_id,skill.m_HitMotion);
					}
				}
			}
		}
		
		// 把这些动作预加载进来
		m_FightController.m_MotionDic = motionkeylist;
	}
	
	
	/// <summary>
	/// Preload callback for an effect id. Ids not in the wait list are ignored, so repeated or
	/// unrequested callbacks cannot shrink the count.
	/// </summary>
	public void OnLoadEfx(int id)
	{
		if(m_WaitForPreload.ContainsKey(id))
		{
			m_WaitForPreload.Remove(id);
			if (m_WaitForPreload.Count <= 0)
			{
				m_IsPreLoadEfxNeed = true;
			}
		}
	}	
	
	/// <summary>
	/// Integer division drops the last three digits and then multiplies by 10000. For example, 3012
	/// becomes 3 and then 30000, and any id below 1000 yields 0.
	/// </summary>
	public int GetDefaultSkillIdByJob(int charaid)
	{
		return (charaid/1000)*10000;
	}

	/// <summary>
	/// Closes the HUD and help-attack dialogs if they were ever created, and the skip dialog only
	/// while it is open.
	/// </summary>
	public void CloseDlgsWhenForceOverFight()
	{
		if (m_BattleHudDlg != null)
		{
			m_BattleHudDlg.closeDialog();
		}

		if (m_HelpAttackDlg != null)
		{
			m_HelpAttackDlg.closeDialog();
		}

		if (m_BattleSkip != null && m_BattleSkip.isOpened)
		{
			CloseSkipBattle();
		}
	}

	//==================  显示逻辑  ============================

	// -------------------------------------------------------
	// Called by the model object to tell the manager that the UI has
	// been constructed and ready to receive data.
	// -------------------------------------------------------
	public bool IsLoadUIOK()
	{
		// True only after OnLoadedScene has emptied m_levelAdded.
		return m_IsLoadUISceneOver;
	}

	// --------------------
	// begin to fight
	// --------------------
	public void BeginToFight()
	{
		Utility.DebugLogWarning("==>>> BeginToFight");
		// BeginFightUI wires this method as the BattleBegin dialog's EventOnCloseAnimEnd handler.
		m_FightController.BeginToFight();
	}

	// --------------------
	// model 自动发消息
	// 开始动画
	// ---------------------
	public void BeginToDoOneAction()
	{
		Utility.DebugLog("==>>> BeginToDoOneAction");
		// Routes a "DoOneAction" request to NvFightModel through the controller. It is also the
		// close-animation handler of the first-attack dialog.
		m_FightController.requestModel("NvFightModel","DoOneAction");
	}

	// -------------------
	// 收到战斗 json
	// 查询一下 data 里面是什么东西
	// ------------------
	public void OnReceiveFightJson(object mobj)
	{
		// The payload is cast with "as", so a payload of another type reaches the controller as
		// null. In debug builds the message is also written to a fixed file, and all four handlers
		// use the same path, so only the most recent message is kept.
		MsgFightRound msg = mobj as MsgFightRound;
		m_FightController.ReceiveFightJson(msg);
		
		if (NvConst.kIsDebugBuild)
		{
			Utility.DebugLog("NvGlobalFunc.SaveJson(mFightRound,Assets/TmpJSON/fightjsoncur.txt");
			NvGlobalFunc.SaveJson(msg,"Assets/TmpJSON/fightjsoncur.txt");
		}
	}
	
	public void OnReceivePKJson(object mobj)
	{
		Utility.DebugLog("=============>OnReceivePKJson!!  ");
		// PK payloads arrive as MsgPKRound and go to ReceivePKJson.
		MsgPKRound msg = mobj as MsgPKRound;
		m_FightController.ReceivePKJson(msg);
		
		if (NvConst.kIsDebugBuild)
		{
			Utility.DebugLog("NvGlobalFunc.SaveJson(mFightRound,Assets/TmpJSON/fightjsoncur.txt");
			NvGlobalFunc.SaveJson(msg,"Assets/TmpJSON/fightjsoncur.txt");
		}
	}

	public void OnReceiveDungeonJson(object mobj)
	{
		Utility.DebugLog("=============>OnReceiveDungeonJson!!  ");
		// Dungeon payloads arrive as MsgExploreDungeon and go to ReceiveDungeonJson.
		MsgExploreDungeon msg = mobj as MsgExploreDungeon;
		m_FightController.ReceiveDungeonJson(msg);

		if (NvConst.kIsDebugBuild)
		{
			Utility.DebugLog("NvGlobalFunc.SaveJson(mFightRound,Assets/TmpJSON/fightjsoncur.txt");
			NvGlobalFunc.SaveJson(msg,"Assets/TmpJSON/fightjsoncur.txt");
		}
	}
	
	public void OnReceiveTrainJson(object mobj)
	{
		Utility.DebugLog("=============>OnReceiveTrainJson!!  ");
		// Training payloads are cast to MsgExploreDungeon, the same type as dungeon payloads, but
		// go to ReceiveTrainJson.
		MsgExploreDungeon msg = mobj as MsgExploreDungeon;
		m_FightController.ReceiveTrainJson(msg);
		
		if (NvConst.kIsDebugBuild)
		{
			Utility.DebugLog("NvGlobalFunc.SaveJson(mFightRound,Assets/TmpJSON/fightjsoncur.txt");
			NvGlobalFunc.SaveJson(msg,"Assets/TmpJSON/fightjsoncur.txt");
		}
	}
	
	// 根据 发送到这个类的Json数据创造创造游戏中的逻辑
	// 这里和FightController对象的json引用是相同对象
	public void CreateFightPlayerByJson()
	{
		// A new NvFightPlayerCreater is built on each call and given both the controller and this
		// view.
		NvFightPlayerCreater fightPlayerCreater = new NvFightPlayerCreater(m_FightController,this);
		fightPlayerCreater.CreateFightPlayerByJson();
	}
	

	/// <summary>
	/// Any type other than "buff", including "attack", "craft" or an unknown string, counts as a
	/// skill here.
	/// </summary>
	public bool IsSkillAction(ActionClassBase tmpact)
	{
		// 判断是否buff
		if (tmpact.action_type == "buff")
		{
			return false;
		}
		
		return true;
	}

	public void HideOursHelpPlayer()
	{
		// HideTheirHelpPlayer passes the mirrored value -10. This matches DoFriendsHelpAttack,
		// where a positive box index selects our side's camera reset and a negative one the other
		// side's.
		m_FightController.SetHelpCharactorVisable(10,false);
	}
	
	public void HideTheirHelpPlayer()
	{
		m_FightController.SetHelpCharactorVisable(-10,false);
	}

	public void DoFriendsHelpAttack(int boxindex, int skillid)
	{
		// Plays a helper's attack that is not part of the round data. A skillid of 0 or below only
		// logs. Otherwise, every object in GetPlayerTeam for the attacker's box index gets a
		// HurtInstance with zero hp and mp change and result "hit". No self-hurt is queued, and
		// the critical flag passed to AddSkills is false.
		Utility.DebugLog("===========> DoFriendsHelpAttack skillid:  " + skillid + "  boxindex:  " + boxindex);
		if (m_FightController == null)
		{
			Utility.DebugLogError("Check it");
			return;
		}
		Utility.DebugLog("===========> DoFriendsHelpAttack 1");
		if (skillid > 0)
		{
			
			// 攻击者
			SkillDesc tmpskill = (Singlton.getInstance("NvSkillController") as NvSkillController).GetSkillById(skillid);
			
			Utility.DebugLog("===========> DoFriendsHelpAttack 2");
			if (tmpskill == null)
			{
				Utility.DebugLogError("Check it!!  desc == null  skillid: " + skillid);
				return;
			}
			Utility.DebugLog("===========> DoFriendsHelpAttack 3");
			List<HurtInstance> hurtlist = new List<HurtInstance>();
			
			GameObject AttackPlayer = m_FightController.GetObjByBoxIndex(boxindex);
			
			NvPlayerBattle battle = AttackPlayer.GetComponent<NvPlayerBattle>();
			if(battle==null)
			{
				Utility.DebugLogError("======> battle== null");
			}
			
			int hitmotion = (tmpskill != null ) ? tmpskill.m_HitMotion : 0;

			NvCharacterView playerView = AttackPlayer.GetComponent<NvCharacterView>();
			Dictionary<int,GameObject> PlayerTeam = m_FightController.GetPlayerTeam(battle.GetBoxIndex());

			foreach (GameObject HurtPlayer in PlayerTeam.Values)
			{
				// 创建受伤害的实例
				HurtInstance hurtins = new HurtInstance(true,AttackPlayer,
				                                        HurtPlayer,0,
				                                        0,0,"hit",hitmotion,tmpskill.GetHitSpeed());
				hurtlist.Add(hurtins);
			}
			
			Utility.DebugLog("===========> DoFriendsHelpAttack 4  AttackPlayer:  " + AttackPlayer.name);
			if (playerView!=null)
			{
				Utility.DebugLog("===========> DoFriendsHelpAttack 5");
				// 最后一个是否暴击 -- 设置镜头被击攻击, 每个攻击是否暴击 -- 设置sphere射击		
				battle.AddSkills(null,skillid,hurtlist,false);
				
				NvCamerEfxHandle camhandle = null;
				// The sign of boxindex picks the reset callback run when the hit camera effect
				// ends. Positive uses ResetOursHelpCameraEfx, negative uses
				// ResetTheirsHelpCameraEfx, and zero leaves no handle and logs an error. Skills
				// and the handle are both registered before OnBeginOneAttack starts the attack.
				if (boxindex > 0)
				{
					camhandle = new NvCamerEfxHandle(true,ResetOursHelpCameraEfx,NvCamerEfxHandle.CameraEfxHandleType.Hit);
				}
				else if (boxindex < 0)
				{
					camhandle = new NvCamerEfxHandle(true,ResetTheirsHelpCameraEfx,NvCamerEfxHandle.CameraEfxHandleType.Hit);
				}
				
				if (camhandle != null)
				{
					Utility.DebugLogWarning("acttckbattle.AddSkillCameraEfxHandle");
					battle.AddSkillCameraEfxHandle(camhandle.m_CameraEfxHandleType,camhandle);
				}
				else
				{
					Utility.DebugLogError("handle==null");
				}
				
				// 开始攻击
				battle.OnBeginOneAttack();
			}
			else
			{
				Utility.DebugLogError(" check it");
			}
		}
		Utility.DebugLog("===========> DoFriendsHelpAttack 7");
	}
	
	public void ResetOursHelpCameraEfx()
	{
		// Passed to NvCamerEfxHandle as the reset callback. It hides our helper and then restores
		// the camera effects and player visibility.
		HideOursHelpPlayer();
		(Singlton.getInstance("NvCameraEfxController") as NvCameraEfxController).ResetCameraEfxAndVisablePlayer();
	}
	
	public void ResetTheirsHelpCameraEfx()
	{
		HideTheirHelpPlayer();
		(Singlton.getInstance("NvCameraEfxController") as NvCameraEfxController).ResetCameraEfxAndVisablePlayer();
	}


	// 响应 data->action_type 的信息(一其中一个action的数据)
	public void DoOneAction(int index,ActionClassBase tmpact)
	{
		// Entry point for one action from the round data. After the guards it runs ResetNewAction,
		// the HUD update, the skill step and then the buff step, in that order. A "buff" action is
		// ignored by ProcessSkill and played by ProcessBuff; a "craft" action can go through both.
		if (m_FightController == null)
		{
			Utility.DebugLogError("Check it");
			return;
		}
		if (m_FightController.IsOverFight())
		{
			return;
		}
		
		if (tmpact == null)
		{
			Utility.DebugLogError("Check it");
			return;
		}
		
		if (m_FtModel == null)
		{
			Utility.DebugLogError("Check it");
			return;
		}
		
		// 启动 分析本角色的 skill 和 branch , 创造一个 NvPlayerBattle 实例, 并播放
		ResetNewAction(tmpact);
		
		ProcessBattleHudUI(index,tmpact);
		
		ProcessSkill(tmpact);
		
		ProcessBuff(tmpact);
		
	}

	public void SetCurSkillForSkillQueue(int index, ActionClassBase tmpact)
	{
		// Runs only for non-buff actions. It finds the actor's object from position and side and
		// tells its NvPlayerBattle which queue index is current. action_id 350001 is passed with
		// skilleffect set to false; every other id passes true.
		if(tmpact.action_type != "buff")
		{
			if (tmpact.actor==null)
			{
				Utility.DebugLogError(" Check it!! ");
			}
			GameObject AttackPlayer = m_FightController.GetObjByBoxIndexAndTeamId(tmpact.actor.position, tmpact.actor.side);
			if(AttackPlayer == null)
			{
				Utility.DebugLogError("Check here!");
			}
			NvPlayerBattle battle = AttackPlayer.GetComponent<NvPlayerBattle>();
			bool skilleffect = true;
			if (tmpact.action_id == 350001)
			{
				skilleffect = false;
			}
			battle.SetCurSkillForSkillQueue(index, skilleffect);
		}
	}

	public void SetSkillForSkillQueue(int skillindex, int gid, int skillid)
	{
		// gid is resolved through GetGameObjectByIndex. skillid 0 maps to an empty resource name,
		// and any other id is resolved through GetResNameById before being written into slot
		// skillindex of the queue.
		GameObject obj = m_FightController.GetGameObjectByIndex(gid);
		NvPlayerBattle battle = obj.GetComponent<NvPlayerBattle>();
		string tmpskillscrname = string.Empty;
		if (skillid == 0)
		{
			// 普通攻击
			tmpskillscrname = string.Empty;
		}
		else
		{
			tmpskillscrname = m_FightController.GetResNameById(skillid);
		}
		battle.SetSkillForSkillQueue(skillindex, tmpskillscrname);
	}
	
	// 跟战斗 Hud 相关
	private void ProcessBattleHudUI(int index, ActionClassBase tmpact)
	{
		// 普通攻击的时候才接入设定技能队列
		if (tmpact.action_type != "buff")
		{
			
			if (m_FtModel == null)
			{
				Utility.DebugLogError(" Check it!   m_FtModel == null");
				return;
			}
			
			GameObject AttackPlayer = m_FightController.GetObjByBoxIndexAndTeamId(tmpact.actor.position,tmpact.actor.side);
			
			if (AttackPlayer==null)
			{
				Utility.DebugLogError("Check it ! AttackerObj==null");
				return;
			}

			NvPlayerBattle battle = AttackPlayer.GetComponent<NvPlayerBattle>();
			if (battle==null)
			{
				Utility.DebugLogError("Check it ! bat==null");
				return ;
			}

			NvCharacterModule module = AttackPlayer.GetComponent<NvCharacterModule>();
			if (module == null)
			{
				Utility.DebugLogError("Check it ! module==null");
				return ;
			}
			
			if (module.m_ActorBase == null)
			{
				Utility.DebugLogError("Check it ! module.m_ActorBase==null");
				return ;
			}
			
			// 前端获取当前的技能队列
			SetCurSkillForSkillQueue(index, tmpact);
			
			SkillQueueItem[] tmpgroup = battle.GetAllSkillItem();

			// 先获取 攻击者对象，找到相应对象的btl 和 module, 并更新对应的信息. 然后更新UI
			
			if (m_BattleHudDlg != null)
			{
				ActionShowItem info = new ActionShowItem();
				info.Lv = module.m_ActorBase.chara_lv;
				info.rank = module.m_ActorBase.rank;
				info.name = m_FightController.GetName(battle.m_Character.m_CharId,battle.GetBoxIndex());
				info.school = module.m_ActorBase.school;
				// side is shifted to a zero-based index: side 1 gives 0 and side 2 gives 1. The
				// dialog is filled first and opened afterwards.
				info.sideindex = tmpact.actor.side-1;
				
				info.m_SkillIndex = battle.GetCurSkillIndex();
				info.m_SkillQueueItemList = tmpgroup;
				
				m_BattleHudDlg.SetValues(info);	
				
				m_DialogMgr.OpenDialog("BattleHud", 0, null);
			}
		}
	}

	public void ResetNewAction(ActionClassBase tmpact)
	{
		// 朝向这个目标发动技能
		// 找到相应的cameraefxhandle
		GameObject AttackPlayer = m_FightController.GetObjByBoxIndexAndTeamId(tmpact.actor.position,tmpact.actor.side);
		// Clears m_IsAlreadyDoNextAction on the actor's NvPlayerBattle at the start of every
		// action, before any skill or buff is queued on it.
		NvPlayerBattle battle = AttackPlayer.GetComponent<NvPlayerBattle>();
		if (battle == null)
		{
			Utility.DebugLogError("Check it!!");
		}
		// 这个信息跟镜头飞虫 序列帧 镜头剧震 动作相关
		battle.m_IsAlreadyDoNextAction = false;		
	}
	
	// 处理 skill
	private void ProcessSkill(ActionClassBase tmpact)
	{
		if (!CheckIsRightAction(tmpact))
		{
			return;
		}

		// 判断是否buff
		if (!IsSkillAction(tmpact))
		{
			return ;
		}
		
		// 1 获取skill 和 craft 的所有数据
		int skillid = 0;

		// For "attack" the id comes from the actor: chara_id 2001 gives 20010. An unknown action
		// type gives 0 and stops here with an error log.
		skillid = GetSkillIdByAttackType(tmpact.action_type,tmpact.actor.chara_id,tmpact.action_id);
		
		if (skillid <= 0)
		{
			Utility.DebugLogError("check it");
			return;
		}
		
		// 攻击者
		SkillDesc tmpskill = (Singlton.getInstance("NvSkillController") as NvSkillController).GetSkillById(skillid);

		int curpos = tmpact.actor.position;
		GameObject AttackPlayer = m_FightController.GetObjByBoxIndexAndTeamId(curpos,tmpact.actor.side);
		List<HurtInstance> hurtlist = new List<HurtInstance>();
		
		NvPlayerBattle battle = AttackPlayer.GetComponent<NvPlayerBattle>();
		if(battle==null)
		{
			Utility.DebugLogError("======> battle== null");
		}
		
		// If the derived id has no descriptor, the battle component's own job default supplies
		// tmpskill. The id passed to AddSkills is still the derived one.
		if (tmpskill == null)
		{
			int defaultskillid = battle.GetDefaultSkillIdByJob();
			tmpskill = (Singlton.getInstance("NvSkillController") as NvSkillController).GetSkillById(defaultskillid);
		}
		
		int hitindex = 0;
		int hitmotion = (tmpskill != null ) ? tmpskill.m_HitMotion : 0;

		bool IsCritical = false;
		
		// Each defender becomes a HurtInstance that carries its hp and mp deltas, battle_status
		// and result string, together with the skill's hit motion and speed. One "critical" result
		// anywhere makes IsCritical true for the whole action.
		if (tmpact.others != null)
		{
			// 遍历受击放 
			foreach (DefendersClassBase hurt in tmpact.others)
			{
				// 先判断被击放的存活状态和死亡情况
				GameObject HurtPlayer = m_FightController.GetObjByBoxIndexAndTeamId(hurt.position,hurt.side);
				if (HurtPlayer == null)
				{
					Utility.DebugLog("HurtPlayer==null hurt.position:  " + hurt.position  + "  hurt.side:  " + hurt.side);
				}
				// 创建受伤害的实例
				HurtInstance hurtins = new HurtInstance(true,AttackPlayer,
				                                        HurtPlayer,hurt.hp_delta,
				                                        hurt.mp_delta, hurt.battle_status, hurt.result,
				                                        hitmotion, tmpskill.GetHitSpeed());
				
				hurtlist.Add(hurtins);

				if (hurt.result == "critical")
				{
					IsCritical = true;
				}

				hitindex++;
			}
		}
		
		// The attacker's own deltas go in a separate HurtInstance that targets itself and is
		// passed to AddSkills as the first argument. Without an NvCharacterView on the attacker,
		// nothing is queued or started.
		NvCharacterView playerView = AttackPlayer.GetComponent<NvCharacterView>();
		if (playerView != null)
		{
			// 给自己造成的伤害
			HurtInstance selfhurtins = new HurtInstance(true,AttackPlayer,
			                                        AttackPlayer,tmpact.actor.hp_delta,
				                                    tmpact.actor.mp_delta, tmpact.actor.battle_status,
				                                    "hit", hitmotion, tmpskill.GetHitSpeed());


			// 最后一个是否暴击 -- 设置镜头被击攻击, 每个攻击是否暴击 -- 设置sphere射击		
			battle.AddSkills(selfhurtins,skillid,hurtlist,IsCritical); 
			// 开始攻击
			battle.OnBeginOneAttack();
		}
		else
		{
			Utility.DebugLogError(" check it");
		}
	}
	
	// 判断是否添加buff
	// 技能判断 ： 被动技能出发时候才拿buff信息
	private bool IsHaveBuff(ActionClassBase tmpact)
	{
		// A "craft" counts only if the actor or at least one defender has a non-empty buff_delta.
		// A "buff" always counts, and "attack" or any other type never does.
		bool ishave = false;
		
		if (!CheckIsRightAction(tmpact))
		{
			return ishave;
		}
		
		if(tmpact.action_type == "craft")
		{
			// 去自己是否有buff
			if ((tmpact.actor.buff_delta!=null && tmpact.actor.buff_delta.Count>0))
			{
				ishave = true;
			}
			else
			{
				// 去判断被击放是否有buff
				if (tmpact.others!=null && tmpact.others.Count>0)
				{
					foreach (DefendersClassBase hurt in tmpact.others)
					{
						if ((hurt.buff_delta!=null && hurt.buff_delta.Count>0))
						{
							ishave = true;
							break;
						}
					}
				}
			}
		}
		else if (tmpact.action_type == "buff")
		{
			ishave = true;
		}
		
		return ishave;
	}
	
	private void ProcessBuff(ActionClassBase tmpact)
	{
		if (!CheckIsRightAction(tmpact))
		{
			return;
		}
		
		// 去判断自己是否有buff
		if (!IsHaveBuff(tmpact))
		{
			return;
		}
		
		// A craft only applies buff additions and removals. A buff action first plays itself
		// through ActionCharaBuff and then applies its buff_delta changes, so the played effect
		// comes before the list of active buffs changes.
		if (tmpact.action_type == "craft")
		{
			// 创建 或者 删除buff
			CreateOrDeletBuff(tmpact);
		}

		if (tmpact.action_type == "buff")
		{
			// add action atk/hp instance
			ActionCharaBuff(tmpact);
			
			// create or delete buff
			CreateOrDeletBuff(tmpact);
		}
		
	}
	
	private void ActionCharaBuff(ActionClassBase tmpact)
	{
		if (tmpact.action_type != "buff")
		{
			return ;
		}
		
		// Builds a BF_ACTION BuffInstance for the descriptor named by action_id. The actor gets a
		// self HurtInstance and each entry in others gets one, all with result "buffhit" and the
		// buff's hurt motion and hit speed. The instance is then handed to the actor's
		// NvPlayerBattle.ProcessBuff.
		ActionActorBase aachar = tmpact.actor;
		GameObject result = m_FightController.GetObjByBoxIndexAndTeamId(aachar.position,
		                                                                aachar.side);
		
		NvSkillController skillctr = Singlton.getInstance("NvSkillController") as NvSkillController;
		
		BuffDesc buff = skillctr.GetBuffById(tmpact.action_id);
		
		int hitmotion = buff.m_ActionHurtMotion;
		HurtInstance selfhurtins = new HurtInstance(false,result,result,
		                                            aachar.hp_delta ,
		                                            aachar.mp_delta, aachar.battle_status,
		                                            "buffhit", hitmotion, buff.GetHitSpeed());
		
		List<HurtInstance> hurtlist = new List<HurtInstance>();
		
		if (tmpact.others != null)
		{
			foreach (ActionActorBase act in tmpact.others)
			{
				GameObject HurtPlayer = m_FightController.GetObjByBoxIndexAndTeamId(act.position,act.side);
				
				HurtInstance hurtins = new HurtInstance(false,
				                                        result, HurtPlayer,
				                                        act.hp_delta,
				                                        act.mp_delta, act.battle_status,
				                                        "buffhit", hitmotion, buff.GetHitSpeed());
				
				hurtlist.Add(hurtins);
			}
		}
		
		BuffInstance bufIns = new BuffInstance(result,buff,BuffState.BF_ACTION,selfhurtins,hurtlist);
		// buff 生效,每次确认设定buff是否生效
		NvPlayerBattle battle = result.GetComponent<NvPlayerBattle>();		
		
		battle.ProcessBuff(bufIns);
	}
	
	
	private void CreateOrDeletBuff(ActionClassBase tmpact)
	{
		// 去自己是否有buff
		if ((tmpact.actor.buff_delta!=null && tmpact.actor.buff_delta.Count>0))
		{
			// Creation runs before deletion for the same participant, so the additions in a delta
			// reach ProcessBuff before its removals.
			CreateCharaBuff(tmpact.actor);
			DeletCharaBuff(tmpact.actor);
		}
		
		// 去判断被击放是否有buff
		if (tmpact.others!=null && tmpact.others.Count>0)
		{
			foreach (DefendersClassBase act in tmpact.others)
			{
				// 攻击者自己不执行后面这段
				if (act.side == tmpact.actor.side && act.position == tmpact.actor.position)
				{
					// An entry matching the actor's side and position is skipped, because the
					// actor's own delta was already applied above and would otherwise be applied
					// twice.
					continue;
				}

				if ((act.buff_delta!=null && act.buff_delta.Count>0))
				{
					CreateCharaBuff(act);
					DeletCharaBuff(act);
				}
			}
		}
		
	}
	
	
	
	private void CreateCharaBuff(ActionActorBase actor)
	{
		// Every delta entry with added > 0 becomes a BF_NONE BuffInstance sent to the target's
		// ProcessBuff. Ids without a descriptor are logged and skipped.
		Dictionary<string, BuffDeltaItem> bufflist = actor.buff_delta;
		GameObject result = m_FightController.GetObjByBoxIndexAndTeamId(actor.position,
		                                                                actor.side);
		
		if (result == null)
		{
			Utility.DebugLogError("Check it !  CreateCharaBuff:  actor.position:  " + actor.position + "  actor.side: " + actor.side);
		}
		
		NvPlayerBattle battle = result.GetComponent<NvPlayerBattle>();		
		
		NvSkillController skillctr = Singlton.getInstance("NvSkillController") as NvSkillController;
		foreach( KeyValuePair<string, BuffDeltaItem> item in bufflist)
		{
			if (item.Value.added > 0)
			{
				BuffDesc buff = skillctr.GetBuffById(item.Value.added);
				if (buff != null)
				{
					BuffInstance bufIns = new BuffInstance(result,buff,BuffState.BF_NONE,null,null);
					
					// buff 生效,每次确认设定buff是否生效
					battle.ProcessBuff(bufIns);
				}
				else
				{
					Utility.DebugLogError("======== buff id:  " + item.Value.added + " is null");
				}
			}
		}
	}
	
	private void DeletCharaBuff(ActionActorBase actor)
	{
		// Every delta entry with removed > 0 becomes a BF_OVER BuffInstance for that buff id and
		// is sent to the target's ProcessBuff.
		Dictionary<string, BuffDeltaItem> bufflist = actor.buff_delta;
		GameObject result = m_FightController.GetObjByBoxIndexAndTeamId(actor.position,
		                                                                actor.side);
		
		NvPlayerBattle battle = result.GetComponent<NvPlayerBattle>();		
		
		NvSkillController skillctr = Singlton.getInstance("NvSkillController") as NvSkillController;
		foreach( KeyValuePair<string, BuffDeltaItem> item in bufflist)
		{
			if (item.Value.removed > 0)
			{
				BuffDesc buff = skillctr.GetBuffById(item.Value.removed);
				BuffInstance bufIns = new BuffInstance(result,buff,BuffState.BF_OVER,null,null);
				// 如果有的话 ,否则直接删除buff
				// buff 生效,每次确认设定buff是否生效
				battle.ProcessBuff(bufIns);
			}
		}
	}
	
	private bool CheckIsRightAction(ActionClassBase tmpact)
	{
		// Shared guard used by ProcessSkill, IsHaveBuff and ProcessBuff. It requires the
		// controller, the model, the action and its actor to all be present.
		if (m_FightController == null)
		{
			Utility.DebugLogError("Check it");
			return false;
		}
		
		if (m_FtModel == null)
		{
			Utility.DebugLogError("Check it");
			return false;
		}
		
		if (tmpact == null)
		{
			Utility.DebugLogError("Check it");
			return false;
		}
		
		if (tmpact.actor == null)
		{
			Utility.DebugLogError("Check  tmpact.actor == null");
			return false;
		}
		
		return true;
	}
	
	// name: 类型 attack  craft buff etc
	private int GetSkillIdByAttackType(string name,int charid, int skillid)
	{
		// Maps an action type to the id used for skill lookups. "attack" gives charid*10 + 0, so
		// charid 2001 gives 20010. "craft" and "buff" return the given id unchanged, and any other
		// type returns 0.
		int battleresult = 0;
		int defaulskillid = 0;
		if (name == "attack")
		{
			// attack 动作ID是 对应角色ID
			battleresult = 0;
			defaulskillid = charid*10 + battleresult;
		}
		else if (name == "craft")
		{
			defaulskillid = skillid;
		}
		else if (name == "buff")
		{
			defaulskillid = skillid;
		}
		
		return defaulskillid;
	}

	private void OnDlgClose(object sender)
	{
		// Only an NvMessageBox closed with eResult_Okay changes the scene. Any other sender or
		// result is ignored.
		if (sender is NvMessageBox)
		{
			NvMessageBox msgBox = sender as NvMessageBox;
			
			if (msgBox.result == NvMessageBox.EResult.eResult_Okay)
			{
				(Singlton.getInstance("SceneManager") as SceneManager).ChangeScene("Scene - ConstructionSite");
			}
		}
	}
	
	void OnGUI()
	{
	}

	public void InitUIForFight()
	{
		// Expects an object named FightUIRoot, carrying an NvUIDialogManager, to already be
		// present. This is what makes every later dialog call possible.
		GameObject UIRootGo = GameObject.Find("FightUIRoot");
		
		m_DialogMgr = UIRootGo.GetComponent(typeof(NvUIDialogManager)) as NvUIDialogManager;

		OpenFightHudUI();
	}

	// 战斗时显示头像信息
	public void OpenFightHudUI()
	{
		// Creating the HUD stores it and resets it with SetValues(null); later calls only reset
		// it. It is opened per action in ProcessBattleHudUI, not here.
		if (m_FightController.m_FightRound == null)
		{
			Utility.DebugLogError("Check it! m_FightRound==null");
			return;
		}
		
		if (m_BattleHudDlg == null)
		{
			m_DialogMgr.CreateDialog("BattleHud",delegate(NvUIDialogBase dlg){
				m_BattleHudDlg = dlg as NvUIBattleHudDlg;
				m_BattleHudDlg.SetValues(null);
			});
		}
		else
		{
			m_BattleHudDlg.SetValues(null);
		}
	}

	public void CloseBattleHud()
	{
		if (m_BattleHudDlg != null)
		{
			m_BattleHudDlg.closeDialog();
		}
	}
	
	// 第一回合显示角色头像与第一攻击提示语
	private void ShowFirstAttachUI()
	{
		// The close-animation handler is removed before it is added, so running the creation
		// callback again still leaves a single subscription. When the dialog closes,
		// BeginToDoOneAction starts the first action.
		Utility.DebugLog("=============>ShowFirstAttachUI");
		if (m_BattleFirstAtkShowDlg == null)
		{
			m_DialogMgr.CreateDialog("BattleFirstAttackShow",delegate(NvUIDialogBase dlg){
				m_BattleFirstAtkShowDlg = dlg as NvUIBattleFirstAttackShow;
				m_BattleFirstAtkShowDlg.EventOnCloseAnimEnd -= this.BeginToDoOneAction;
				m_BattleFirstAtkShowDlg.EventOnCloseAnimEnd += this.BeginToDoOneAction;
				
				bool isMyFirst = m_FightController.IsMyFirstAttack();
				m_BattleFirstAtkShowDlg.SetIsMyFirst(isMyFirst);
				
				m_DialogMgr.OpenDialog("BattleFirstAttackShow",0,null);
			});	
		}
		else
		{
			bool isMyFirst = m_FightController.IsMyFirstAttack();
			m_BattleFirstAtkShowDlg.SetIsMyFirst(isMyFirst);
			m_DialogMgr.OpenDialog("BattleFirstAttackShow",0,null);
		}
		
	}
	
	public void BeginSkipBattle()
	{
		// The first call creates and opens the dialog in the creation callback; later calls only
		// reopen it.
		Utility.DebugLog("=============>BeginSkipBattle");
		if (m_BattleSkip == null)
		{
			m_DialogMgr.CreateDialog("BattleSkip",delegate(NvUIDialogBase dlg){
				m_BattleSkip = dlg as NvUIBattleSkip;
				
				m_DialogMgr.OpenDialog("BattleSkip",0,null);
			});	
		}
		else
		{
			m_DialogMgr.OpenDialog("BattleSkip",0,null);
		}
	}
	
	public void CloseSkipBattle()
	{
		Utility.DebugLog("=============>CloseSkipBattle");
		if (m_BattleSkip != null)
		{
			m_BattleSkip.closeDialog();
		}
	}
	
	// 战斗开始ui
	public void BeginFightUI()
	{
		// When the begin dialog's close animation ends, BeginToFight runs. Filling and opening
		// happen in WaitForBeginFightUI, whether the dialog was just created or reused.
		Utility.DebugLog("=============>BeginFightUI");
		if (m_BattleBeginDlg == null)
		{
			m_DialogMgr.CreateDialog("BattleBegin",delegate(NvUIDialogBase dlg){
				m_BattleBeginDlg = dlg as NvUIBattleBegin;
				m_BattleBeginDlg.EventOnCloseAnimEnd -= this.BeginToFight;
				m_BattleBeginDlg.EventOnCloseAnimEnd += this.BeginToFight;
				                                                                      	
				WaitForBeginFightUI();
			});	
		}
		else
		{
			WaitForBeginFightUI();
		}
		
	}

	private void WaitForBeginFightUI()
	{
		// Both steps stay 0 unless the battle is a DungeonBattle, in which case they come from the
		// controller.
		int CurStep = 0;
		int MaxStep = 0;
			
		//得到战斗类型
		BattleMode mode = (Singlton.getInstance("NvBattleManager") as NvBattleManager).GetBattleType();
		if (mode == BattleMode.DungeonBattle)
		{
			CurStep = m_FightController.GetCurBattleStep();
			MaxStep = m_FightController.GetMaxBattleStep();
		}
		
		m_BattleBeginDlg.SetBattleStep(CurStep,MaxStep);
		
		m_DialogMgr.OpenDialog("BattleBegin",0,null);
	}

	// 展示宠物
	public void ShowPet()
	{
		if (m_BattlePetShow == null)
		{
			m_DialogMgr.CreateDialog("BattlePetShow",delegate(NvUIDialogBase dlg){
				m_BattlePetShow = dlg as NvUIBattlePetShow;
				
				WaitForShowPet();
			});	
		}
		else
		{
			WaitForShowPet();
		}
	}
	
	private void WaitForShowPet()
	{
		// Dungeon and training battles show only our pets, with the last flag false. The PK-style
		// modes show both sides' pets with the flag true. Any other mode leaves the list unset but
		// still opens the dialog.
		BattleMode mode = (Singlton.getInstance("NvBattleManager") as NvBattleManager).GetBattleType();
		
		// 剧情攻略, 训练 显示我方名称
		if (mode == BattleMode.DungeonBattle || mode == BattleMode.TrainBattle)
		{
			m_BattlePetShow.SetPetList(m_FightController.GetOurPetListDungeon(),null,false);
		}
		else if (mode == BattleMode.PkBattle|| mode == BattleMode.TreasureHunt
		         ||mode == BattleMode.FriendPk  || mode == BattleMode.ChanllegeInRaidBoss)
		{
			m_BattlePetShow.SetPetList(m_FightController.GetOurPetListPK(),
			                           m_FightController.GetOtherPetListPK(),true);
		}
		
		m_DialogMgr.OpenDialog("BattlePetShow",0,null);
	}
	
	// 战斗结束后显示 胜利/失败
	public void OpenFightOverUI()
	{
		// Requires round data. Closing this dialog's animation leads to EndFightUI, which
		// continues the after-battle flow.
		if (m_FightController.m_FightRound == null)
		{
			Utility.DebugLogError("Check it! m_FightRound==null");
			return;
		}
		
		if (m_BattleEndDlg == null)
		{
			m_DialogMgr.CreateDialog("BattleEnd",delegate(NvUIDialogBase dlg){
				m_BattleEndDlg = dlg as NvUIBattleEnd;
				m_BattleEndDlg.EventOnCloseAnimEnd -= this.EndFightUI;
				m_BattleEndDlg.EventOnCloseAnimEnd += this.EndFightUI;
				
				WaitForCreateBattleEnd();
			});	
		}
		else
		{
			WaitForCreateBattleEnd();
		}
	}
	
	
	private void WaitForCreateBattleEnd()
	{
		// Passes the round result and whether the loss came from running out of time. The pet show
		// is ended before the end dialog opens.
		m_BattleEndDlg.SetResult(m_FightController.m_FightRound.result,
		                         m_FightController.IsFallBecauseTimesOver());
		
		// 立即退出宠物显示~！
		if(m_BattlePetShow != null)
		{
			m_BattlePetShow.QuitShow(); 
		}
		
		m_DialogMgr.OpenDialog("BattleEnd",0,null);
	}

	// 世界BOSS BattleEnd
	public void OpenBossFightEndUI()
	{
		if (m_FightController.m_FightRound == null)
		{
			Utility.DebugLogError("Check it! m_FightRound==null");
			return;
		}
		
		if (m_BattleBossFightEndDlg == null)
		{
			m_DialogMgr.CreateDialog("BattleBossFightEnd",delegate(NvUIDialogBase dlg){
				m_BattleBossFightEndDlg = dlg as NvUIBattleBossFightEnd;
				
				WaitForCreateBattleBossFightEnd();
			});	
		}
		else
		{
			WaitForCreateBattleBossFightEnd();
		}
	}
	
	// 世界BOSS BattleEnd
	private void WaitForCreateBattleBossFightEnd()
	{
		// run_away is turned into a bool, where any nonzero value means true.
		MsgBossBattle msgbase = m_FightController.GetCurMsg() as MsgBossBattle;
		
		// win 胜负 ， run_away 是否逃跑

		m_BattleBossFightEndDlg.SetResult(m_FightController.m_FightRound.result,
		                                  (msgbase.run_away == 0)?false:true);

		
		// 立即退出宠物显示~！
		if(m_BattlePetShow != null)
		{
			m_BattlePetShow.QuitShow(); 
		}
		
		m_DialogMgr.OpenDialog("BattleBossFightEnd",0,null);
	}

	// ==== 展示世界BOSS帮助现实 =========

	public void OpenBattleBossHelperShowUI(MsgBossFightAskHelper msg)
	{
		if (msg == null)
		{
			Utility.DebugLogError("Check it! OpenBattleBossHelperShowUI msg == null");
			return;
		}
		
		// 为了保证watcher动画不错乱，确保其他宠物系统清理完成之后！重新创建角色显示
		base.StartCoroutine(WaitforOpenHelpShowDlg(msg));

	}
	
	/// <summary>
	/// Sets the UI camera link scale to (1,1,1) and waits 0.1 seconds of scaled game time before
	/// creating or opening the helper dialog.
	/// </summary>
	IEnumerator WaitforOpenHelpShowDlg(MsgBossFightAskHelper msg)
	{
		SetLinkScale();
		yield return new WaitForSeconds(0.1f);
	
		
		
		if (m_BattleBossHelperShowDlg == null)
		{
			m_DialogMgr.CreateDialog("BattleHelperShow",delegate(NvUIDialogBase dlg){
				m_BattleBossHelperShowDlg = dlg as NvUIBattleBossHelperShowDlg;
				m_BattleBossHelperShowDlg.SetHelper(msg.player_list);
				
				m_DialogMgr.OpenDialog("BattleHelperShow",0,null);
			});	
		}
		else
		{
			m_BattleBossHelperShowDlg.SetHelper(msg.player_list);
			
			m_DialogMgr.OpenDialog("BattleHelperShow",0,null);
		}
	}
	
	// 助战界面.
	public void OpenBattleHelpAttackUI(NvHelpAttackItem item,NvUIHelpAttackDlg.CallBackFinishShow callback,string musicname)
	{
		// 之前创建过，要调用setHelptem
		if (m_HelpAttackDlg == null)
		{
			// The item, callback and music name are passed to SetHelptem on every call, so a
			// reused dialog shows the new helper.
			m_DialogMgr.CreateDialog("BattleHelpAttack",delegate(NvUIDialogBase dlg){
				m_HelpAttackDlg = dlg as NvUIHelpAttackDlg;
				
				m_HelpAttackDlg.SetHelptem(item,callback,musicname);
				m_DialogMgr.OpenDialog("BattleHelpAttack",0,null);
			});	
		}
		else
		{
			m_HelpAttackDlg.SetHelptem(item,callback,musicname);
			m_DialogMgr.OpenDialog("BattleHelpAttack",0,null);
		}
	}

	// 战争结束后的流程
	private void EndFightUI()
	{
		// InHome battles go straight back through ReturnScene. A lost DungeonBattle opens
		// resurrection, and every other case opens rewards.
		BattleMode mode = (Singlton.getInstance("NvBattleManager") as NvBattleManager).GetBattleType();
		if (mode != BattleMode.InHome)
		{
			if (!m_FightController.IsWin() && mode==BattleMode.DungeonBattle)
			{	 
				// 打开复活UI
				OpenResurrection();
			}
			else
			{
				// 打开报酬UI
				OpenBattleReward();
			}
		}
		else 
		{
			// 直接调用战斗回合的返回方法
			m_FightController.ReturnScene();
		}
	}

	private void OpenResurrection()
	{
		if (m_BattleResurrection == null)
		{
			m_DialogMgr.CreateDialog("BattleResurrection",delegate(NvUIDialogBase dlg){
				m_BattleResurrection = dlg as NvUIBattleResurrection;
				
		
				// These handlers are set only when the dialog is created; later openings keep
				// them.
				m_BattleResurrection.EventOnCancel = m_FightController.OverFightReturnVilliage;
				m_BattleResurrection.EventOnContinue = DoResurrection;
				
				m_DialogMgr.OpenDialog("BattleResurrection",0,null);
			});	
		}
		else
		{
			m_DialogMgr.OpenDialog("BattleResurrection",0,null);
		}
	}
	
	private void OpenBattleReward()
	{
		if (m_BattleReward == null)
		{
			m_DialogMgr.CreateDialog("BattleReward",delegate(NvUIDialogBase dlg){
				m_BattleReward = dlg as NvUIBattleReward;
				
				waitforCreateBattlereward();
			});
		}
		else
		{
			waitforCreateBattlereward();
		}
	}
	
	private void waitforCreateBattlereward()
	{
		// The handlers are assigned with "=", so repeated openings replace them instead of
		// stacking them. Reward and button state are filled before the dialog opens.
		m_BattleReward.EventOnContinue = DoContinueBattle;
		m_BattleReward.EventOnOk = m_FightController.OverFightReturnScene;
		m_BattleReward.EventOnBackToVillage = m_FightController.OverFightReturnVilliage;
		
		SetReward();
		SetEnableQuit();
		SetEnableContinue();
		
		m_DialogMgr.OpenDialog("BattleReward",0,null);
	}
	
	private void SetEnableQuit()
	{
		// 判断是否允许退出
		bool isenablequit = m_FightController.GetEnableQuit();
		
		// The controller decides whether quitting is allowed.
		m_BattleReward.SetEnableQuit(isenablequit);
	}
	
	private void SetEnableContinue()
	{
		// maxstep defaults to 3 unless PlayerPrefs holds current_maxbattle_id. curstep always
		// comes from the battle manager. For example, a won dungeon battle at step 2 of 3 enables
		// continuing, while step 3, a loss, or any PK-style mode disables it.
		int maxstep = 3;
		int curstep = 1;
		NvBattleManager battlemgr = Singlton.getInstance("NvBattleManager") as NvBattleManager;
		curstep = battlemgr.GetCurStep();
		
		// 从此处获取连续战斗可进行的最大步伐
		if (PlayerPrefs.HasKey("current_maxbattle_id"))
		{
			maxstep = PlayerPrefs.GetInt("current_maxbattle_id");
		}
		
		if (curstep >= maxstep || !m_FightController.IsWin() || 
		    battlemgr.GetBattleType() == BattleMode.PkBattle  
		    || battlemgr.GetBattleType() == BattleMode.FriendPk  
		    || battlemgr.GetBattleType() == BattleMode.ChanllegeInRaidBoss
		    || battlemgr.GetBattleType() == BattleMode.TreasureHunt)
		{
			m_BattleReward.SetEnableContinue(false);
		}
		else
		{
			m_BattleReward.SetEnableContinue(true);
		}
	}
	
	private void SetReward()
	{		
		RewardBase userReward = null;
		
		UserBaseData userdata =null;
		
		MsgBase msgbase = null;
		
		// Dungeon rewards take priority over PK rewards. userdata is only filled for PK, from
		// rf_ours.
		if (m_FightController.m_DungeonMsg!=null)
		{
			userReward = m_FightController.m_DungeonMsg.reward;
			msgbase = m_FightController.m_DungeonMsg;
		}
		else if(m_FightController.m_PkMsg != null)
		{
			userReward = m_FightController.m_PkMsg.reward;
			userdata =  m_FightController.m_PkMsg.rf_ours;
			msgbase = m_FightController.m_PkMsg;
		}
		
		if (userReward!=null)
		{
			List<RewardItemBase> prizelist = new List<RewardItemBase>();
			
			// 道具
			if (userReward.item_list!= null)
			{
				foreach ( RewardItemBase item in userReward.item_list.Values)
				{
					// The check runs before each add and only breaks when more than five are
					// already present, so at most six prizes are shown. They are filled in the
					// order items, crafts, scrolls, equipment, materials, and once six are taken,
					// later lists add nothing.
					if (prizelist.Count > 5)
					{
						break;
					}
					prizelist.Add(item);
				}
			}
			
			if (userReward.craft_list!= null)
			{
				foreach ( RewardItemBase item in userReward.craft_list.Values)
				{
					if (prizelist.Count > 5)
					{
						break;
					}
					prizelist.Add(item);
				}
			}
			
			if (userReward.scroll_list!= null)
			{
				foreach ( RewardItemBase item in userReward.scroll_list.Values)
				{
					if (prizelist.Count > 5)
					{
						break;
					}
					prizelist.Add(item);
				}
			}
			
			// 装备有
			if (userReward.equip_list!= null )
			{
				foreach ( RewardItemBase item in userReward.equip_list.Values)
				{
					if (prizelist.Count > 5)
					{
						break;
					}
					prizelist.Add(item);
				}
			}
			
			if (userReward.material_list !=null)
			{
				foreach ( RewardItemBase item in userReward.material_list.Values)
				{
					if (prizelist.Count > 5)
					{
						break;
					}
					prizelist.Add(item);
				}
			}
			
			m_BattleReward.SetReward(msgbase,
			                         userReward.exp,
			                         userReward.gold,
			                         userReward.mcoin,
			                         userReward.maturity,
			                         prizelist,
			                         userdata);
		}
	}

	private ShakeCamera GetShake()
	{
		// SceneCamera is only checked for presence. The ShakeCamera itself is found anywhere in
		// the scene. Without SceneCamera, the previously cached m_Shake is returned.
		GameObject camobj = GameObject.Find("SceneCamera");
		if (camobj != null)
		{
			m_Shake = FindObjectOfType(typeof(ShakeCamera)) as ShakeCamera;
			if (m_Shake == null)
			{
				Utility.DebugLogError("================>>>>>>m_Shake==null");
			}
		}
		
		return m_Shake;
	}
	
	// 继续下一场战斗
	private void DoContinueBattle()
	{
		// Marks the next fight as a new battle (0), whereas DoResurrection passes 1. It advances
		// the step by one and resets the fight. A step beyond the maximum is only logged.
		m_FightController.SetIsReFight(0);
		
		int MaxCopyId = 3;
		
		if (PlayerPrefs.HasKey("current_maxbattle_id"))
		{
			MaxCopyId = PlayerPrefs.GetInt("current_maxbattle_id");
		}
		
		NvBattleManager battlemgr = Singlton.getInstance("NvBattleManager") as NvBattleManager;		

		int curStep = battlemgr.GetCurStep();
		
		if (curStep > MaxCopyId)
		{
			Utility.DebugLogError("Check it!  step+1>MaxBattle: step:  " + curStep + "  MaxBattle: " + MaxCopyId);
		}
		
		// 设定这个步调
		m_FightController.SetStep(curStep+1);
		
		// 重置战斗
		m_FightController.ResetFight();
		
	}
	
	private void DoResurrection()
	{
		// Marks the fight as a refight and resets it without changing the step.
		m_FightController.SetIsReFight(1);
		// 重置战斗
		m_FightController.ResetFight();
	}
	
	public void Shake(Vector3 dir, float time, bool IsShakePhone)
	{
		ShakeCamera shake = GetShake();
		
		if (shake != null)
		{
			// Only x and y of the direction are used; z is dropped.
			Vector2 shakeDir = new Vector2(dir.x,dir.y);
			shake.Shake(shakeDir,time,IsShakePhone);
		}
	}
	
	public void Shake()
	{
		ShakeCamera shake = GetShake();
		
		if (shake != null)
		{
			shake.Shake();
		}
	}
	
	public void ResetFight()
	{
		// Resets the fight camera, clears the HUD, and empties the preloaded effect ids so that
		// the next PreLoadParticesNeed builds them from scratch.
		FightCamAnimCtr camAnim = FindObjectOfType(typeof(FightCamAnimCtr)) as FightCamAnimCtr;
		if (camAnim != null)
		{
			camAnim.ResetCameraCompletely();
		}
		
		// 主界面也要清除当前状态
		if (m_BattleHudDlg != null)
		{
			m_BattleHudDlg.ClearUI();
		}
		
		// 清除已加载的 skillefx,防止重建失败
		m_ParticesId.Clear();
	}
	
	public void SetLinkScale()
	{
		// Remembers the UI manager so that ResetLinkScale can undo this later.
		m_gameUIManager = Singlton.getInstance("NvGameUIManager") as NvGameUIManager;
		m_gameUIManager.setGameUILayoutCameraLinkScale(new Vector3(1,1,1));
		
	}
	
	public void ResetLinkScale()
	{
		if(m_gameUIManager != null)
		{
			m_gameUIManager.resetGameUILayoutCameraLinkScale();
		}
	}
	
	public void OnMsgError(uint msgId, object _errMsg, object userObj)
	{
	
		// 世界boss 中间挂了. 立刻解除过渡
		if (msgId == 20006u)
		{
			// Only message id 20006 is handled: it unlocks the boss fight end dialog if one
			// exists. Every other error id is ignored.
			if (m_BattleBossFightEndDlg != null)
			{
				m_BattleBossFightEndDlg.Unlock();
			}
		}
	}


	public void OnDestroy()
	{
		// Undoes the UI camera link scale when this component is destroyed, if SetLinkScale had
		// set it.
		ResetLinkScale();
	}

}
