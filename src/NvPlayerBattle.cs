/*
 * Runs one combatant's side of a battle turn, both as attacker and as the target of hurts. An
 * attack moves through the attacker states prepare, move, fight, returnhome and idle. Each step is
 * advanced by OnAnimEnd when a motion ends, or by the character's EventOnStop when a walk ends.
 * AddSkills must set m_curSkill before OnBeginOneAttack starts the chain. The skill and the buffs
 * in m_CurBuffmap each carry a finish-tag group that hits, effect ends, hurt reports and the walk
 * home mark off, and TryToDoNextAction reports to the fight controller once all are done. Targets
 * receive their HurtInstance through SetHurt and later report back through SetHurtOver. The sign
 * of m_BoxIndex gives the side, which drives mirroring, movement direction and enemy filtering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NvPlayerBattle : NvTimerListener
{

    /// <summary>
    /// Replaced by InitMoveSpeed with the current skill's GetMoveSpeed() when that skill's
    /// m_FightMoveSpeed is above zero; otherwise the value left by an earlier skill stays.
    /// </summary>
    public float fightMoveSpeed = 100f;
    /// <summary>
    /// Set in InitValue from the same GameObject. Nearly every attack and hurt method dereferences
    /// it, so InitValue has to run before any of them.
    /// </summary>
    public NvCharacterView m_Character = null;

    /// <summary>
    /// Home slot position, filled by InitValue from the position controller. DoReturnForBattle
    /// walks back to this point.
    /// </summary>
    private Vector3 m_MySrcPos = Vector3.zero;//原始站位坐标

    public float m_fighttimeoff = 0.7f;
    /// <summary>
    /// Horizontal gap that GetRealBattleMoveTarget adds to the attack target point. A skill with a
    /// positive hit-position offset replaces it, and the replacement stays for later skills that
    /// have none.
    /// </summary>
    public float m_fightposoff = 5f;

    /// <summary>
    /// Grid slot of this unit. The sign selects the side: IsMirrorEfx mirrors only negative slots,
    /// and GetHurtInstanceNotContainsMyTeam treats opposite signs as enemies. An absolute value
    /// above 9 marks a helper slot in GetMyTargetPos.
    /// </summary>
    private int m_BoxIndex = 0; //位置显示宫格编号

    /// <summary>
    /// Attacker and hurter states are kept apart because the same unit can be hit while it is
    /// acting, and OnAnimEnd checks both on every motion end.
    /// </summary>
    private fightstate m_AttackerState;
    private fightstate m_HurterState;
	/// <summary>
	/// Active buffs keyed by buff id. A second instance with the same id replaces the first one in
	/// ProcessBuff.
	/// </summary>
	private Dictionary<int, BuffInstance> m_CurBuffmap = new Dictionary<int,BuffInstance>();
    /// <summary>
    /// Set by AddSkills and cleared by PopSkillInstance. Its finish-tag group decides, together
    /// with the buffs, when TryToDoNextAction may report the attack as over.
    /// </summary>
    private SkillInstance m_curSkill = null;
    /// <summary>
    /// Hurt record this unit received, stored by the attacker through SetHurt. SetHurtOver reports
    /// it back to the attacker and then clears it.
    /// </summary>
    private HurtInstance m_CurHurt = null;

    private NvBattleBoxController m_BattleBoxCtr;
    private NvFightPostionController m_FightPostionCtr;
    private NvEfxController m_EfxCtr;
    private NvCameraEfxController m_CamreaEfxCtr;

    /// <summary>
    /// Guard so that TryToDoNextAction calls OnOverOneAttack only once. After it is set, later
    /// calls report nothing until the flag is cleared again.
    /// </summary>
    public bool m_IsAlreadyDoNextAction = false;

    /// <summary>
    /// Three fixed slots, so SetSkillForSkillQueue and SetCurSkillForSkillQueue only accept indexes
    /// 0 to 2.
    /// </summary>
    private SkillQueueItem[] m_SkillQueue = new SkillQueueItem[3]; //辅助攻击
    /// <summary>
    /// Stays -1 until SetCurSkillForSkillQueue records which slot was used.
    /// </summary>
    private int m_CurSkillIndex = -1; //记录下一次执行技能索引,默认为-1

    private NvFightController m_FightController;

    /// <summary>
    /// Its handlers run for the Hit type in DoHit and for the Over type in TryToDoNextAction.
    /// </summary>
    public NvCamerEfxHandleGroup m_CameraEfxHandle;

    /// <summary>
    /// Set when this unit's own skill drops its HP to zero while it is still away from home.
    /// OnBattleReturnOver then plays the death after the walk back and clears the flag.
    /// </summary>
    private bool m_IsReturnToDead = false;

    
    private void Awake()
    {
        // Controllers are looked up once here and reused by the movement, effect and camera code
        // below. Awake runs before InitValue, so they exist when the first attack starts.
        m_BattleBoxCtr = Singlton.getInstance("NvBattleBoxController") as NvBattleBoxController;
        m_FightPostionCtr = NvGlobalFunc.GetFightPostionController();
        m_EfxCtr = Singlton.getInstance("NvEfxController") as NvEfxController;
        m_CamreaEfxCtr = Singlton.getInstance("NvCameraEfxController") as NvCameraEfxController;

        m_CameraEfxHandle = new NvCamerEfxHandleGroup();
        m_FightController = NvGlobalFunc.GetFightController();

        // Each slot gets an empty item up front, so GetAllSkillItem hands out filled entries even
        // before SetSkillForSkillQueue runs.
        for (int i = 0; i < 3; i++)
        {
            m_SkillQueue[i] = new SkillQueueItem(string.Empty, false);
        }
    }

	void Start () 
    {
	}

    /// <summary>
    /// Binds this component to a grid slot. It caches the home position for that slot and the
    /// character view on the same object; both are needed before any move or hurt.
    /// </summary>
    public void InitValue(int boxindex)
    {
        m_BoxIndex = boxindex;
        m_MySrcPos = Vector3.zero;
        m_MySrcPos = NvGlobalFunc.GetFightPostionController().GetPostion(boxindex);
        m_Character = this.gameObject.GetComponent<NvCharacterView>();

    }
    public HurtInstance GetHurt()
    { 
        return m_CurHurt;
    }

    /// <summary>
    /// 开始播放新的attack前做的事
    /// </summary>
    public void OnBeginOneAttack()
    {
        EfxDesc efxdesc = (Singlton.getInstance("NvEfxController") as NvEfxController).GetEfxDesc(m_curSkill.m_Desc.m_PreEfx);
        if(m_curSkill != null && m_curSkill.m_Desc != null && m_curSkill.m_Desc.m_PreMotion > 0
            && m_curSkill.m_isCritical && efxdesc != null && efxdesc.m_Is3dEfx)
        {
            m_FightController.PlayCameraAnimationInBattle(m_curSkill.m_Attacker, this,new FightCamAnimCtr.OnAnimOver(BeginRealAttack),
                    new NvTimerController.OnIsCanDo(this.IsCanStopCamAnim));   
        }
        else
        {
            if (m_curSkill != null && m_curSkill.m_Desc.m_CameraEfx != null)
            {
                m_CamreaEfxCtr.SetCameraEfx(m_curSkill);
            }

            this.BeginRealAttack();
        }
    }

    /// <summary>
    /// Chooses the first attacker step. With a pre motion the unit enters prepare, and OnAnimEnd
    /// moves it on when that motion ends. Without one it starts walking right away.
    /// </summary>
    private void BeginRealAttack()
    {
        if (m_curSkill != null && m_curSkill.m_Desc != null 
		    && m_curSkill.m_Desc.m_PreMotion > 0)
        {
            this.OnAttackPrepareSkill();
        }
        else
        {
            this.OnAttackMove();
        }
    }

    /// <summary>
    /// Polled by the camera animation. It returns true once the attacker state is move, and the
    /// argument is ignored.
    /// </summary>
    private bool IsCanStopCamAnim(object arg)
    {
        if (m_AttackerState == fightstate.move)//等到主角开始移动的时候
            return true;
        else
            return false;
    }

    private void OnFinishAttack()
    {

    }

    /// <summary>
    /// Records the hurter state. OnAnimEnd, OnAttackerIdle, OnHurtEnd and OnHurtEndImm read it to
    /// decide whether a hurt or death animation is running.
    /// </summary>
    private void ChangeHurterState(fightstate newstate)
    {
        fightstate tempstate = m_HurterState;
        m_HurterState = newstate;
        
        if (newstate == fightstate.hurt && m_Character.m_Chargid == -1)
        {
        }

        if(m_Character.m_Chargid == -1)
        {
        }
    }

    /// <summary>
    /// Records the attacker state. OnAnimEnd reads it to decide which step follows a finished
    /// motion, and IsCanStopCamAnim reads it too.
    /// </summary>
    private void ChangeAttackerState(fightstate newstate)
    {
        fightstate tempstate = m_AttackerState;

        m_AttackerState = newstate;

        if (m_Character.m_Chargid == -1)
        {
        }
    }


    
    public fightstate GetAttackerState()
    {
        return m_AttackerState;
    }

    /// <summary>
    /// Prepare step: plays the pre motion once at GetRreSpeed()[0] and the pre effect at
    /// GetRreSpeed()[1], sized by GetOffsetOfSkillEfx. When the motion ends, OnAnimEnd sees the
    /// prepare state and calls OnAttackMove.
    /// </summary>
    public void OnAttackPrepareSkill()
    {
        Utility.DebugLog("   OnAttackPrepareSkill  ============> m_BoxIndex: " + m_BoxIndex);

        ChangeAttackerState(fightstate.prepare);

        SkillDesc skilldesc = m_curSkill.m_Desc;
        if (skilldesc.m_PreMotion > 0)
        {
            m_Character.PlayMotion(skilldesc.m_PreMotion, WrapMode.Once, skilldesc.GetRreSpeed()[0]);

            float offset = GetOffsetOfSkillEfx(m_curSkill);
            NvParticle efx =(Singlton.getInstance("NvEfxController") as NvEfxController).CreateEfx(skilldesc.m_PreEfx,
                NvGlobalFunc.GetResObj(this.gameObject), null, this.IsMirrorEfx(),offset, skilldesc.GetRreSpeed()[1]);
            // While the battle camera animation is active, the new pre effect's layer is stored in
            // its particle list, keyed by the particle.
            FightCamAnimCtr Ctr = (FightCamAnimCtr)FindObjectOfType(typeof(FightCamAnimCtr));
            if (efx != null)
            {
                this.m_Character.AddParticle(efx);
                if (Ctr.m_IsInBattle)
                {
                    Ctr.m_ParticleList[efx] = efx.GetLayer();
                }
            }

            (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe(skilldesc.m_PreAudio,false);
        }
        else
        {
            // With no pre motion there is nothing to wait for, so the walk starts right away.
            Utility.DebugLog("because of skilldesc.m_PreMotion:  "+ skilldesc.m_PreMotion);
            this.OnAttackMove();
        }

    }





    /// <summary>
    /// Return step: sets the returnhome state, loops motion 1000 and walks to m_MySrcPos.
    /// OnBattleReturnOver finishes the step when the walk stops.
    /// </summary>
    public void OnReturn()
    {
        this.ChangeAttackerState(fightstate.returnhome);
        this.m_Character.PlayMotion(1000, WrapMode.Loop, 1f);
        InitMoveSpeed();
        DoReturnForBattle();
    }

    /// <summary>
    /// Move step: sets the move state, which also releases the camera animation through
    /// IsCanStopCamAnim, then walks to the attack point.
    /// </summary>
    public void OnAttackMove()
    {
        this.ChangeAttackerState(fightstate.move);
        InitMoveSpeed();
        DoMoveForBattle();
    }

    /// <summary>
    /// Only positive skill values override the move settings. A zero in the skill keeps whatever
    /// the previous skill left in m_fightposoff and fightMoveSpeed.
    /// </summary>
    void InitMoveSpeed()
    {
        if (m_curSkill != null)
        {
            if (m_curSkill.m_Desc.GetHitPosOffset() > 0)
            {
                m_fightposoff = m_curSkill.m_Desc.GetHitPosOffset();
            }
            if (m_curSkill.m_Desc.m_FightMoveSpeed > 0)
            {
                fightMoveSpeed = m_curSkill.m_Desc.GetMoveSpeed();
            }
        }
        else
        {
            Utility.DebugLog("  check it");
        }
    }

    /// <summary>
    /// DoAttack到战斗战位
    /// </summary>
    void DoReturnForBattle()
    {
		Vector3 mypos = this.transform.position;

        NvFightSceneController scenectr = FindObjectOfType(typeof(NvFightSceneController)) as NvFightSceneController;

		if (scenectr == null)
		{
			Utility.DebugLog("check it  NvFightSceneController == null");
		}


		// The walk always goes back to the cached home slot, not to wherever the unit started this
		// attack.
		Vector3 temppos = m_MySrcPos;

		m_Character.MoveTo(temppos);
        // Removing the handler before adding it keeps at most one subscription from this method,
        // so one stop event runs OnBattleReturnOver once.
        m_Character.EventOnStop -= OnBattleReturnOver;
        m_Character.EventOnStop += OnBattleReturnOver;


    }

    /// <summary>
    /// Starts the walk toward the attack point. Even skills that need no attack move "walk" to
    /// their own slot, so the stop event still fires and leads into OnAttack.
    /// </summary>
    void DoMoveForBattle()
    {
		Vector3 mypos = this.transform.position;


        int GoEfxId = m_curSkill.m_Desc.m_GoEfx;

		Vector3 temppos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BoxIndex);
        
        // Only skills that ask for an attack move compute a real target; all other skills keep the
        // slot position from the previous line.
        if (m_curSkill.m_Desc.IsNeedAttackMove())
        {
            temppos = this.GetRealBattleMoveTarget(GoEfxId);
        }

        m_Character.MoveTo(temppos);
        m_Character.EventOnStop -= OnBattleMoveOver;
        m_Character.EventOnStop += OnBattleMoveOver;


    }


    /// <summary>
    /// 走到指定位置
    /// </summary>
    public void OnBattleMoveOver(int gid)
    {
        m_Character.EventOnStop -= OnBattleMoveOver;

        // Snaps the transform exactly onto the target position the character was walking to.
        transform.position = m_Character.GetTargetPos();

        this.OnAttack();
    }

    /// <summary>
    /// Ends the walk home. The unit goes idle, plays a deferred death if one was set during the
    /// hit, and marks the move part of the skill's finish group as done. m_curSkill must still be
    /// set at this point.
    /// </summary>
    public void OnBattleReturnOver(int gid)
    {
        m_Character.EventOnStop -= OnBattleReturnOver;
        transform.position = m_Character.GetTargetPos();
        this.OnAttackerIdle();
        if (m_IsReturnToDead)
        {
            m_Character.OnDead();
            m_IsReturnToDead = false;
        }

        m_curSkill.m_FinishTagGroup.SetMoveOver();

    }

    /// <summary>
    /// Turns GetMyTargetPos into the final walk point. Landing on its own slot counts as "no move".
    /// Otherwise the point is shifted along x by m_fightposoff, with the sign of m_BoxIndex.
    /// Example: slot 4, target x 10, offset 5 gives x 15; slot -4 gives x 5; slot 0 counts as
    /// positive.
    /// </summary>
    private Vector3 GetRealBattleMoveTarget(int GoEfxId)
    {
        Vector3 curpos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BoxIndex);

		bool isNeedMove = GetMyTargetPos(GoEfxId,out curpos);
        // A target position equal to the unit's own slot means it stays put, whatever
        // GetMyTargetPos returned.
        if (curpos == NvGlobalFunc.GetFightPostionController().GetPostion(m_BoxIndex))
        {   //当我是辅助攻击而不是远程攻击  是不需要移动的
            isNeedMove = false;
        }
		if (isNeedMove)
		{
			curpos.x += ((m_BoxIndex< 0 ? -1 : 1) * m_fightposoff);
		}
        else
        {
            curpos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BoxIndex);
        }

        return curpos;
    }

    /// <summary>
    /// 表现为发出攻击音效和特效
    /// </summary>
    public void OnAttack()
    {
        ChangeAttackerState(fightstate.fight);

        if (m_curSkill != null)
        {
            this.DoSkillInstance(m_curSkill);
        }
    }


    /// <summary>
    /// Death on a hit: queued motion events on this object are played first, then the hurter state
    /// becomes hurt so OnAnimEnd can pick up the end of the death motion.
    /// </summary>
    public void Dead(HurtInstance hurtinstance)
    {
        NvMotionListener motioncenter = this.gameObject.GetComponent<NvMotionListener>();

        motioncenter.PlayAllMotionEvts();

        this.ChangeHurterState(fightstate.hurt);

        NvCharacterView viewctr = this.gameObject.GetComponent<NvCharacterView>();

        viewctr.OnDead();
    }

    public void Dead()
    {
        NvCharacterView ctr = this.gameObject.GetComponent<NvCharacterView>();

        ctr.OnDead();
    }
	/// <summary>
	/// Abandons the current action. The skill is dropped and every buff is cleared. With both
	/// empty, IsNeedToDoNextAction is true, so the attack is reported over unless the guard flag is
	/// already set.
	/// </summary>
	public void DoNextActionImmd()
	{
		Utility.DebugLog("DoNextActionImmd" );
        if (m_curSkill != null)
        {
            PopSkillInstance();
        }
        m_CurBuffmap.Clear();
	    TryToDoNextAction();
	}

    /// <summary>
    /// Forwards the hurt record through Unity SendMessage to every component on this GameObject
    /// that has an OnParry method.
    /// </summary>
    public void Parry(HurtInstance hurtinstance)
    {
        base.SendMessage("OnParry", hurtinstance);
    }


    /// <summary>
    /// 播放被攻击效果
    /// </summary>
    public void Hurt(HurtInstance hurtinstance)
    {
        NvMotionListener motioncenter = this.gameObject.GetComponent<NvMotionListener>();

        motioncenter.PlayAllMotionEvts();

        this.ChangeHurterState(fightstate.hurt);


        base.SendMessage("OnHurt", hurtinstance);
        
    }




    /// <summary>
    /// Attackers call this on each target before playing its hurt, so the target's later
    /// SetHurtOver knows which attacker to report to.
    /// </summary>
    public void SetHurt(HurtInstance hurt)
    {
        m_CurHurt = hurt;
    }

    /// <summary>
    /// Returns to idle as attacker. The looping idle motion is only started when no hurt is
    /// playing, so a running hurt or death animation is not cut off.
    /// </summary>
    public void OnAttackerIdle()
    {
        this.ChangeAttackerState(fightstate.idle);
        
        if(m_HurterState != fightstate.hurt)
        {
            m_Character.PlayMotion(1000, WrapMode.Loop, 1f);
        }
    }

    /// <summary>
    /// Ends a hurt: switches the hurter state to idle and loops motion 1000.
    /// </summary>
    public void OnHurterIdle()
    {
        this.ChangeHurterState(fightstate.idle);

        m_Character.PlayMotion(1000, WrapMode.Loop, 1f);

    }

    /// <summary>
    /// Picks the walk target and returns whether a move is needed. Helper slots (absolute index
    /// above 9) use the helper target. If there are no enemy targets, the unit stays on its own
    /// slot and false is returned. Without a go-effect description, it uses the first enemy's slot.
    /// Otherwise the effect type decides: types 0 and 1 use the first enemy's slot, type 2 follows
    /// m_OneBoxMoveType, and other types keep the default computed below.
    /// </summary>
    private bool GetMyTargetPos(int efxid,out Vector3 tarpos)
    {
        // Default target is slot -2 or 2 on the other side; slot 0 counts as the negative side
        // here.
        Vector3 returnpos = m_FightPostionCtr.GetPostion(m_BoxIndex > 0 ? -2 : 2);
		
        if (m_curSkill == null)
        {
            Utility.DebugLogWarning("Check it@!");
        }

        if (m_curSkill != null)
        {

            if (Mathf.Abs(m_BoxIndex) > 9)//自己是协助方
            {
                tarpos = m_FightPostionCtr.GetHelpAttackTargetPos(m_BoxIndex);
                return true;
            }

            SkillInstance skillins = m_curSkill;
            EfxDesc desc = m_EfxCtr.GetEfxDesc(skillins.m_Desc.m_GoEfx);
            // Only targets on the opposite side count, so buffs or heals on allies alone do not
            // make the unit walk.
            List<HurtInstance> HurtList = GetHurtInstanceNotContainsMyTeam(skillins.m_SkillTargets); 

            if (HurtList.Count <= 0)//还针对自我  不需要移动
            {
                tarpos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BoxIndex);
                return false;
            }

            if (desc == null)
            {

                if (HurtList.Count > 0)
                {
                    returnpos = GetPlayerRealPos(HurtList[0].m_Targetobj);
                }
                tarpos = returnpos;
                return true;
            }

            // For the type-2 and default cases, the starting guess is the row-attack slot in front
            // of the first enemy, from the battle box controller. It is used only when that enemy
            // has this component.
            if (HurtList.Count > 0)
            {
                NvPlayerBattle hurtobj = HurtList[0].m_Targetobj.GetComponent<NvPlayerBattle>();

                if (hurtobj != null)
                {
                    returnpos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BattleBoxCtr.GetRowAttackIndex(hurtobj.m_BoxIndex));
                }
            }

            int efxtype = desc.m_EfxType;
            switch (efxtype)
            {
                case 0:
                case 1:
                    {
                        if (HurtList.Count <= 0)
                        {
                            tarpos = returnpos;
                            return true;
                        }

                        returnpos = GetPlayerRealPos(HurtList[0].m_Targetobj);
                        break;
                    }

                case 2:
                    {
                        #region  单体移动方式

                        if (HurtList.Count <= 0)
                        {
                            tarpos = returnpos;
                            return true;
                        }
                        // Move types 1 and 3 go to the fixed slot 2 or -2 of the enemy side.
                        if (desc.m_OneBoxMoveType == 1 || desc.m_OneBoxMoveType == 3)
                        {
                            returnpos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BoxIndex > 0 ? -2 : 2);
                        }
                        else if (desc.m_OneBoxMoveType == 2 && skillins.m_SkillTargets.Count == 1)
                        {
                            NvPlayerBattle herotarget = HurtList[0].m_Targetobj.GetComponent<NvPlayerBattle>();

                            if (herotarget != null)
                            {
                                returnpos = NvGlobalFunc.GetFightPostionController().GetPostion(herotarget.m_BoxIndex);
                            }
                            else
                            {
                                Utility.DebugLogError("=======>Check it!! ");
                            }
                        }
                        else if (desc.m_OneBoxMoveType == 0)
                        {
                            if (HurtList.Count <= 0)
                            {
                                tarpos = returnpos;
                                return true;
                            }
                            NvPlayerBattle herotarget = HurtList[0].m_Targetobj.GetComponent<NvPlayerBattle>();

                            if (herotarget != null)
                            {
                                returnpos = NvGlobalFunc.GetFightPostionController().GetPostion(m_BattleBoxCtr.GetRowAttackIndex(herotarget.m_BoxIndex));

                            }
                        }
                        break;
                        #endregion
                    }
                default:
                    {
                        tarpos = returnpos;
                        return true;
                    }
            }
            tarpos = returnpos;
            return true;

        }
        else
        {
            tarpos = returnpos;
            return true;
        }

    }


    /// <summary>
    /// Returns the grid slot position of the object, not its transform position. A null object or
    /// one without this component gives Vector3.zero.
    /// </summary>
    private Vector3 GetPlayerRealPos(GameObject obj)
    {
        Vector3 playerreturn = Vector3.zero;

        if (obj == null)
        {
            return playerreturn;
        }
        NvPlayerBattle tempEnemy = obj.GetComponent<NvPlayerBattle>();

        if (tempEnemy == null)
        {
            return playerreturn;
        }

        return NvGlobalFunc.GetFightPostionController().GetPostion(tempEnemy.m_BoxIndex);

    }


    /// <summary>
    /// Collects the slot index of every target that exists and has this component; other targets
    /// are skipped, so the list can be shorter than the input.
    /// </summary>
    private List<int> GetTargetBoxList(List<HurtInstance> m_Hurtlist)
    {
        List<int> tempintlist = new List<int>();

        foreach (var tempins in m_Hurtlist)
        {
            GameObject temptargetobj = tempins.m_Targetobj;
            if (temptargetobj != null)
            {
                NvPlayerBattle battleobj = temptargetobj.GetComponent<NvPlayerBattle>();
                if (battleobj != null)
                {
                    tempintlist.Add(battleobj.m_BoxIndex);
                }
            }
        }
        return tempintlist;

    }

    /// <summary>
    /// Keeps targets whose slot sign is opposite to this unit's, by testing for a negative product.
    /// Example: own slot 3, target -5 gives -15 and is kept; target 7 gives 21 and is dropped; slot
    /// 0 always gives 0 and is dropped. A null or empty input gives an empty list. Every target
    /// object must carry this component.
    /// </summary>
    public List<HurtInstance> GetHurtInstanceNotContainsMyTeam(List<HurtInstance> targetlist)
    {
        List<HurtInstance> returnhurt = new List<HurtInstance>();

        if(targetlist != null && targetlist.Count > 0)
        {
            foreach (HurtInstance temphurt in targetlist)
            {
                NvPlayerBattle battleobj = temphurt.m_Targetobj.GetComponent<NvPlayerBattle>();

                if (battleobj .GetBoxIndex() * GetBoxIndex() < 0)
                {
					returnhurt.Add(temphurt);
                }
            }
        }

        return returnhurt;
    }

    /// <summary>
    /// Unit vector along x toward the positive side for positive slots and the negative side for
    /// negative slots; slot 0 gives the zero vector.
    /// </summary>
    private Vector3 GetTargetDir()
    {
        Vector3 dir = Vector3.zero;
        if (m_BoxIndex > 0)
        {
            dir.x = 1;
        }
        else if (m_BoxIndex < 0)
        {
            dir.x = -1;
        }

        return dir;
    }

    void Update()
    {
    }

    /// <summary>
    /// True when the hit can be played now: the go effect is missing or removes itself. An effect
    /// that stays on the target returns false, as does the case with no current skill.
    /// </summary>
    private bool CheckItIsNeedShowHitImmediately()
    {
        SkillInstance instance = null;
        if (m_curSkill != null)
        {
            instance = m_curSkill;
        }

        if (instance != null)
        {
            NvEfxController efxCtr = Singlton.getInstance("NvEfxController") as NvEfxController;
            EfxDesc goeffect = efxCtr.GetEfxDesc(instance.m_Desc.m_GoEfx);

            if (goeffect != null && !goeffect.IsFinishMySelf()/*挂载在目标上的效果*/)
            {
                return false;
            }
            return true;
        }
        else
        {
            Utility.DebugLog("Check it!!");
            return false;
        }
    }

    /// <summary>
    /// Applies the hit. Camera hit handlers run first, then the skill's damage and effects, then
    /// the start of pending buffs. The effect part of the finish group is marked done and the end
    /// of the attack is tried. m_curSkill must be set.
    /// </summary>
    public void DoHit()
    {
        m_CameraEfxHandle.DoHandler(NvCamerEfxHandle.CameraEfxHandleType.Hit);

        SkillInstance instance = m_curSkill;
        instance.m_SkillState = SkillState.SS_BINGO;

        ProcessSkillOnHit();
        ProcessBuffOnHit();

        instance.m_SkillState = SkillState.SS_BINGO;
        instance.m_FinishTagGroup.SetEfxBingGo();

        this.TryToDoNextAction();

    }

    /// <summary>
    /// Starts pending buffs on the attacker and on every skill target by calling OverBuffCreated on
    /// each. Every target object must carry this component.
    /// </summary>
    private void ProcessBuffOnHit()
    {
        if (m_curSkill == null )
        {
            Utility.DebugLogError("=================>ProcessBuffOnHit  m_CurSkillList.Count==0");
        }

        this.OverBuffCreated();
        if (m_curSkill.m_SkillTargets != null)
        {
            foreach (HurtInstance instance in m_curSkill.m_SkillTargets)
            {
                NvPlayerBattle battle = instance.m_Targetobj.GetComponent<NvPlayerBattle>();

                battle.OverBuffCreated();
            }
        }
    }
    /// <summary>
    /// Starts each buff that is still BF_NONE and has a description. Moving it to BF_WAIT first
    /// means a second call does not start it again. Its attack effect is kept on the buff only when
    /// it loops, so ProcessBuff can destroy it when the buff ends. A begin motion and floating buff
    /// name follow.
    /// </summary>
    public void OverBuffCreated()
    {

        foreach (BuffInstance buff in m_CurBuffmap.Values)
        {
            if (buff.m_Buffstate == BuffState.BF_NONE && buff.m_Desc != null)
            {
                buff.m_Buffstate = BuffState.BF_WAIT;
                NvEfxController efxctr = Singlton.getInstance("NvEfxController") as NvEfxController;
                if (buff.m_Desc.m_AttackEfx > 0)
                {
                    float offset = GetOffsetOfBuffEfx(buff);
                    NvParticle efx = efxctr.CreateEfx(buff.m_Desc.m_AttackEfx,
                                                        NvGlobalFunc.GetResObj(this.gameObject),
                                                        null, this.IsMirrorEfx(), offset, buff.m_Desc.GetBeginSpeed());
                    if (efx != null)
                    {
                        if (efx.IsLoop())
                        {
                            m_Character.AddParticle(efx);
                            buff.m_Efx = efx;
                        }
                    }
                }
                if (buff.m_Desc.m_BeginMotion > 0)
                {
                    m_Character.PlayMotion(buff.m_Desc.m_BeginMotion, WrapMode.Default, buff.m_Desc.GetBeginSpeed());
                }
                this.TellActorsBuffUp(buff);
            }
        }


    }

    /// <summary>
    /// Each word is passed through the localization manager's GetValue before use. The combined
    /// text appears over this character and over every buff target that still exists and has a
    /// view.
    /// </summary>
    private void TellActorsBuffUp(BuffInstance Ins, string beginword = "", string endword = "")
    {
        NvLocalizationManager localctr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        beginword = localctr.GetValue(beginword);
        endword = localctr.GetValue(endword);

        m_Character.OnBuffUp(beginword + Ins.m_Desc.m_BuffName +endword);
        if (Ins.m_BuffTargets != null && Ins.m_BuffTargets.Count > 0)
        {
            foreach (HurtInstance hurt in Ins.m_BuffTargets)
            {
                if (hurt.m_Targetobj != null)
                {
                    NvCharacterView viewctr = hurt.m_Targetobj.GetComponent<NvCharacterView>();
                    if (viewctr != null)
                    {
                        viewctr.OnBuffUp(beginword + Ins.m_Desc.m_BuffName + endword);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves a hit for the current skill. It shakes the camera, applies the attacker's own HP/MP
    /// change when it is not among its own targets, then handles each target in one of three
    /// branches. The branches cover a survivor hit, critical or dodge, a target that dies
    /// (m_Stateafterhurt -1), and anything else, which only logs.
    /// </summary>
    private void ProcessSkillOnHit()
    {
        if (m_curSkill != null)
        {
            SkillInstance instance = m_curSkill;

            float offset = GetOffsetOfSkillEfx(instance);

            if (instance.m_Desc.m_CameraShock != null)
            {
                NvFightView fightview = m_FightController.findView("NvFightView") as NvFightView;
                // m_Time is divided by 1000 before Shake, so a value of 300 gives 0.3.
                fightview.Shake(instance.m_Desc.m_CameraShock.m_Dir.ToVector3(), instance.m_Desc.m_CameraShock.m_Time / 1000f, instance.m_Desc.m_CameraShock.m_IsPhoneShock);
            }

            // When the attacker is not one of its targets, its own cost in m_myHurt is applied
            // here. The target loop applies it otherwise.
            if (!IsOtherContainSelf(m_curSkill))
            {
                NvCharacterModule module = m_Character.gameObject.GetComponent<NvCharacterModule>();
                this.m_Character.OnHpMpUpdata(instance.m_myHurt.m_DeltaHp, instance.m_myHurt.m_DeltaMp);

                if (instance.m_myHurt.m_DeltaHp != 0)
                {
                    this.m_Character.BBattackBegin("hit", instance.m_myHurt.m_DeltaHp);
                }

                // With HP at or below zero, death plays now if the walk home is already over.
                // Otherwise it is deferred through m_IsReturnToDead to OnBattleReturnOver, and the
                // hurter state is set meanwhile.
                if (module != null && module.m_CurHp <= 0)
                {
                    m_IsReturnToDead = true;
                    if (instance.m_FinishTagGroup.m_IsMoveReturnOver)
                    {
                        this.m_Character.OnDead();
                        m_IsReturnToDead = false;
                    }
                    else
                    {
                        this.ChangeHurterState(fightstate.hurt);
                    }
                }
            }

            for (int i = 0; i < m_curSkill.m_SkillTargets.Count; i++)//对目标播放受击
            {

                GameObject hurtobj = m_curSkill.m_SkillTargets[i].m_Targetobj;
                if (hurtobj == null)
                {
                    Utility.DebugLogError("Check it!  hurtobje == null");
                    continue;
                }

				NvCharacterView tempview = hurtobj.GetComponent<NvCharacterView>();

				// Survivor branch. The hurt is stored on the target, its HP/MP display and hit
				// text are updated, and for non-dodges the fight controller plays the hurt plus a
				// hit sound and effect.
				if (m_curSkill.m_SkillTargets[i].m_Stateafterhurt != -1 && 
                    (m_curSkill.m_SkillTargets[i].m_HurtResult == "hit" ||
                     m_curSkill.m_SkillTargets[i].m_HurtResult == "critical" ||
                     m_curSkill.m_SkillTargets[i].m_HurtResult == "dodge"))
				{

                    HurtInstance myhurt = m_curSkill.m_SkillTargets[i];


                    NvPlayerBattle tempbattle = hurtobj.GetComponent<NvPlayerBattle>();
					tempbattle.SetHurt(myhurt);
                    tempview.OnHpMpUpdata(myhurt);

                    tempview.BBattackBegin(myhurt);
                    if (m_curSkill.m_SkillTargets[i].m_HurtResult != "dodge")
                    {
                        // A self-hit has no separate target to animate. SetHurt has just stored
                        // the record on this object, so SetHurtOver reports it straight back to
                        // this unit's own skill.
                        if (!IsHurterAndAttacker(m_curSkill.m_SkillTargets[i]))
                        {
                            m_FightController.TellHurt(m_curSkill.m_SkillTargets[i]);
                        }
                        else
                        {
                            SetHurtOver();
                        }

                        string music = GetSkillHitSound(instance.m_Desc.m_SkillType);
                        (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe(music);     

                        //播放特效
                        if (instance.m_Desc.m_HitEfx > 0)
                        {
                            EfxDesc tempdesc = (Singlton.getInstance("NvEfxController") as NvEfxController).GetEfxDesc(instance.m_Desc.m_HitEfx);

                            if (myhurt.m_Attacker != myhurt.m_Targetobj )
                            {
                                if (tempdesc != null && tempdesc.m_EfxType == 1)
                                {
                                    Utility.DebugLogError("Check It!!   it hurt itself but the hurt efx is hunttype!!!  ");
                                }
                            }
                            NvParticle hitefx = (Singlton.getInstance("NvEfxController") as NvEfxController).CreateEfx(instance.m_Desc.m_HitEfx,
                                                                                            NvGlobalFunc.GetResObj(m_curSkill.m_SkillTargets[i].m_Targetobj),
                                                                                            null,
                                                                                            tempbattle.IsMirrorEfx(),
                                                                                           offset, instance.m_Desc.GetHitSpeed()[1]);

                            if (hitefx != null)
                            {
                                tempview.AddParticle(hitefx);
                            }
                        }
                    }
                    else
                    {
                        // A dodge plays no hurt animation, so the target reports its hurt finished
                        // immediately.
                        tempbattle.SetHurtOver();
                    }
				}
				else if (m_curSkill.m_SkillTargets[i].m_Stateafterhurt == -1 )
				{
                    NvPlayerBattle tempbattle = hurtobj.GetComponent<NvPlayerBattle>();
                    tempbattle.SetHurt(m_curSkill.m_SkillTargets[i]);
                    tempview.OnHpMpUpdata(m_curSkill.m_SkillTargets[i]);

                    tempview.BBattackBegin(m_curSkill.m_SkillTargets[i]);
					if (IsHurterAndAttacker(m_curSkill.m_SkillTargets[i]))
					{
                        NvCharacterModule module = tempview.gameObject.GetComponent<NvCharacterModule>();
                        string music = GetSkillHitSound(instance.m_Desc.m_SkillType);
                        (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe(music);

                        if (instance.m_Desc.m_HitEfx > 0)
                        {
                            NvParticle hitefx = (Singlton.getInstance("NvEfxController") as NvEfxController).CreateEfx(instance.m_Desc.m_HitEfx,
                                                                                            NvGlobalFunc.GetResObj(m_curSkill.m_SkillTargets[i].m_Targetobj),
                                                                                            null,
                                                                                            tempbattle.IsMirrorEfx(),
                                                                                            offset, instance.m_Desc.GetHitSpeed()[1]);

                            if (hitefx != null)
                            {
                                tempview.AddParticle(hitefx);
                            }

                        }
                        if (module != null && module.m_CurHp <= 0)
                        {
                            m_IsReturnToDead = true;
                            if (instance.m_FinishTagGroup.m_IsMoveReturnOver)
                            {
                                this.m_Character.OnDead();
                                m_IsReturnToDead = false;
                            }
                            else
                            {
                                this.ChangeHurterState(fightstate.hurt);
                            }
                        }
					}
					else
					{
                        m_FightController.TellDead(m_curSkill.m_SkillTargets[i]);

                        string music = GetSkillHitSound(instance.m_Desc.m_SkillType);
                        (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe(music);

                        if (instance.m_Desc.m_HitEfx > 0)
                        {
                            NvParticle hitefx = (Singlton.getInstance("NvEfxController") as NvEfxController).CreateEfx(instance.m_Desc.m_HitEfx,
                                                                                            NvGlobalFunc.GetResObj(m_curSkill.m_SkillTargets[i].m_Targetobj),
                                                                                            null,
                                                                                            tempbattle.IsMirrorEfx(),
                                                                                            offset, instance.m_Desc.GetHitSpeed()[1]);

                            if (hitefx != null)
                            {
                                tempview.AddParticle(hitefx);
                            }

                        }

					}
				}
				else
				{
                    Utility.DebugLog("Check it !!!!!!!!!!!!!  m_CurSkill.m_SkillTargets[i].m_HurtResult : "
                    + m_curSkill.m_SkillTargets[i].m_HurtResult+"  m_CurSkill.m_SkillTargets[i].m_Stateafterhurt:  "
                    + m_curSkill.m_SkillTargets[i].m_Stateafterhurt);
				}
            }
        }
    }

    /// <summary>
    /// True when any target object is the attacker itself.
    /// </summary>
    public bool IsOtherContainSelf(SkillInstance skill)
    {
        foreach (HurtInstance hurt in skill.m_SkillTargets)
        {
            if (hurt.m_Targetobj == skill.m_Attacker)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsHurterAndAttacker(HurtInstance hurt)
    {
        if (hurt.m_Targetobj == hurt.m_Attacker)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hit sound name. Type 9 uses the weapon type: the first weapon in m_Weapons, else the
    /// appearance's. Weapon type 1 gives se_sharp, 3 gives se_magic10, and anything else gives
    /// se_blunt. Types 1 to 8 become "se_magic0" plus the type, so 4 gives se_magic04. Type 0 gives
    /// se_magic01, and any other type gives an empty string.
    /// </summary>
    private string GetSkillHitSound(int m_SkillType)
    {
        string music = string.Empty;
        int weaponType = 0;
        if (m_SkillType == 9)
        {
            //身上是否装备武器  是按武器取 否则按皮肤取
            if (m_Character.m_Weapons != null && m_Character.m_Weapons.Count > 0)
            {
                foreach (var app in m_Character.m_Weapons.Values)
                {
                    Utility.DebugLog("====> app.m_WeaponType: " + app.m_WeaponType);
                    weaponType = app.m_WeaponType;
                    break;
                }
            }
            else if (m_Character.m_Appearance != null)
            {
                weaponType = m_Character.m_Appearance.m_WeaponType;
            }
            switch (weaponType)
            {
                case 2:
                    {
                        music = "se_blunt";
                        break;
                    }
                case 1:
                    {
                        music = "se_sharp";
                        break;
                    }
                case 3:
                    {
                        music = "se_magic10";
                        break;
                    }
            }
            if (music == string.Empty)
            {
                music = "se_blunt";

            }
        }
        else if (m_SkillType >= 1 && m_SkillType <= 8)
        {
            music = "se_magic0" + m_SkillType;
        }
        else if (m_SkillType == 0)
        {
            music = "se_magic01";
        }

        return music;
    }

    

    /// <summary>
    /// Voice sound for the go motion, taken from the character type of the appearance. If the
    /// appearance is not found, the fixed pair 500001, 1 is used. Types 0 to 6 pick a plain name
    /// for skill type 0 and a magic name for others; types 7 to 22 have one name each; other types
    /// use se_boy.
    /// </summary>
    private string GetSkillActionSound(int m_SkillType)
    {
        NvAppearanceController appctr = Singlton.getInstance("NvAppearanceController") as NvAppearanceController;
        Appearance myapp = appctr.GetAppearance(m_Character.m_CharId, m_Character.m_AppearanceId);

        if (myapp == null)
        {
            Utility.DebugLogWarning("Check it!! m_Character.m_CharId: " + m_Character.m_CharId + "   m_Character.m_AppearanceId: " + m_Character.m_AppearanceId);
            myapp = appctr.GetAppearance(500001, 1); 
        }
        
        string music = string.Empty;

        switch (myapp.m_CharaType)
        {
            case 0:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_boy";
                    }
                    else
                    {
                        music = "se_boymagic";
                    }
                    break;
                }
            case 1:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_uncle";
                    }
                    else
                    {
                        music = "se_unclemagic";
                    }
                    break;
                }
            case 2:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_ninja";
                    }
                    else
                    {
                        music = "se_ninjamagic";
                    }
                    break;
                }
            case 3:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_ladyboy";
                    }
                    else
                    {
                        music = "se_ladyboymagic";
                    }
                    break;
                }
            case 4:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_girl";
                    }
                    else
                    {
                        music = "se_girlmagic";
                    }
                    break;
                }
            case 5:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_lady";
                    }
                    else
                    {
                        music = "se_ladymagic";
                    }
                    break;
                }
            case 6:
                {
                    if (m_SkillType == 0)
                    {
                        music = "se_kunnoichi";
                    }
                    else
                    {
                        music = "se_kunnoichimagic";
                    }
                    break;
                }
            case 7:
                {
                    music = "se_wolf";
                    break;
                }
            case 8:
                {
                    music = "se_snake";
                    break;
                }
            case 9:
                {
                    music = "se_frog";
                    break;
                }
            case 10:
                {
                    music = "se_ant";
                    break;
                }
            case 11:
                {
                    music = "se_sand";
                    break;
                }
            case 12:
                {
                    music = "se_fox";
                    break;
                }
            case 13:
                {
                    music = "se_ghostfire";
                    break;
                }
            case 14:
                {
                    music = "se_zombie";
                    break;
                }
            case 15:
                {
                    music = "se_skeleton";
                    break;
                }
            case 16:
                {
                    music = "se_stone";
                    break;
                }
            case 17:
                {
                    music = "se_devil";
                    break;
                }
            case 18:
                {
                    music = "se_ghost";
                    break;
                }
            case 19:
                {
                    music = "se_monkey";
                    break;
                }
            case 20:
                {
                    music = "se_tree";
                    break;
                }
            case 21:
                {
                    music = "se_monst";
                    break;
                }
            case 22:
                {
                    music = "se_chick";
                    break;
                }
            default:
                {
                    music = "se_boy";
                    break;
                }

        }

        return music;
    }
    
    /// <summary>
    /// Marks every part of the named buff's finish group as done. An id not present in m_CurBuffmap
    /// is ignored.
    /// </summary>
    public void OnBuffNameUp(int buffid)
    {
        BuffInstance instance = null;
        m_CurBuffmap.TryGetValue(buffid, out instance);

        if (instance != null)
        {
            instance.m_FinishTagGroup.SetAllHurtOver();

            instance.m_FinishTagGroup.SetEfxBingGo();
            instance.m_FinishTagGroup.SetMoveOver();
        }
    }

    public void OnBuffBeginAnimEnd()
    {
    }



    /// <summary>
    /// Plays the hit from an animation event, but only when CheckItIsNeedShowHitImmediately allows
    /// it.
    /// </summary>
    public void OnHit()
    {
        if (!CheckItIsNeedShowHitImmediately())
        {
            return;
        }
        this.DoHit();
    }


    /// <summary>
    /// Reports the end of a death animation to the attacker, or logs a warning if no hurt record is
    /// stored.
    /// </summary>
    public void OnDeadEnd()
    {
        if (m_CurHurt == null || m_CurHurt.m_Targetobj == null)
        {
            Utility.DebugLogWarning("Check it!!  OnDeadEnd() and m_CurHurt==null || m_CurHurt.m_Targetobj==null  ");
        }
        else
        {
            SetHurtOver();
        }
    }

    /// <summary>
    /// Called from OnDeadEnd, OnHurtEnd and OnHurtEndImm, and directly by an attacker for dodges
    /// and self-hits.
    /// </summary>
    public void SetHurtOver()
    {
        // The end of a hurt is reported to the attacker. Its current skill is tried first; if it
        // has none, the first buff in BF_ACTION gets the report. m_CurHurt is then cleared, so
        // a second run for one hurt, or a run with no hurt, reports nothing.
        if (m_CurHurt == null)
        {
            return;
        }
        // The attacker object named in the hurt must carry this component, since its private skill
        // and buff map are read directly.
        NvPlayerBattle hurterbattle = m_CurHurt.m_Attacker.GetComponent<NvPlayerBattle>();
        if (hurterbattle.m_curSkill != null)
        {
            hurterbattle.m_curSkill.m_FinishTagGroup.SetHurtOver(this.gameObject);
        }
        else if (hurterbattle.m_CurBuffmap.Count > 0)
        {
            foreach (BuffInstance buff in hurterbattle.m_CurBuffmap.Values)
            {
                if (buff.m_Buffstate == BuffState.BF_ACTION)
                {
                    buff.m_FinishTagGroup.SetHurtOver(this.gameObject);
                    break;
                }
            }
        }

        m_CurHurt = null;

    }

    /// <summary>
    /// Ends a hurt animation. The unit goes back to idle if it was hurt, logs when no hurt record
    /// is stored, then reports to the attacker.
    /// </summary>
    public void OnHurtEnd()
    {
        if (m_HurterState == fightstate.hurt)
        {

            OnHurterIdle();
        }
		if (m_CurHurt== null || m_CurHurt.m_Targetobj == null)
		{
			Utility.DebugLogError("Check it!!");
		}
       SetHurtOver();
    }

	/// <summary>
	/// Same as OnHurtEnd, but without the log.
	/// </summary>
	public void OnHurtEndImm()
	{
        if (m_HurterState == fightstate.hurt)
        {
            OnHurterIdle();
        }
        SetHurtOver();
	}

    /// <summary>
    /// Central motion-end dispatcher. An ended attack motion in the fight state sends the unit
    /// home. Any motion ending in prepare starts the walk. An ended HURT or DEAD motion while hurt
    /// reports the hurt or death. Attacker and hurter checks both run, so one motion end can
    /// advance both roles.
    /// </summary>
    public void OnAnimEnd()
    {
        MotionType curmotion = (MotionType)m_Character.m_CurMotion.m_MotionType;

        if (m_AttackerState == fightstate.fight && curmotion == MotionType.ATTACK)
        {
            OnReturn();
        }
        else if (m_AttackerState == fightstate.prepare)
        {
            OnAttackMove();
        }

        if (m_HurterState == fightstate.hurt && curmotion == MotionType.HURT)
        {
            this.OnHurtEnd();
        }

        if (m_HurterState == fightstate.hurt && curmotion == MotionType.DEAD)
        {
            this.OnDeadEnd();
        }
        
        
        
    }

    /// <summary>
    /// Launches the go effect toward the first enemy target, or the first target when there is no
    /// enemy. If there is no effect, or it removes itself, the effect part is marked done at once
    /// because no effect end will arrive. Otherwise the particle is registered as a listened
    /// effect, and EfxFinish clears it when it ends.
    /// </summary>
    public void OnPlayGoEffect()
    {
        if (m_curSkill != null)
        {
            if (m_curSkill != null && m_curSkill.m_Desc != null)
            {
                SkillDesc skilldesc = m_curSkill.m_Desc;

                GameObject casttarget = null;
                if (m_curSkill.m_SkillTargets.Count > 0)
                {
					List<HurtInstance> tempHurtList = GetHurtInstanceNotContainsMyTeam(m_curSkill.m_SkillTargets);

					HurtInstance targetHurt = null;
					if (tempHurtList.Count > 0)
					{
						targetHurt = tempHurtList[0];
					}
					else
					{
						targetHurt = m_curSkill.m_SkillTargets[0];
					}

                    if (targetHurt != null)
                    {
                        casttarget = NvGlobalFunc.GetResObj(targetHurt.m_Targetobj);
                    }
                    else
                    {
                        Utility.DebugLog("check it");
                    }
                }

                float offset = GetOffsetOfSkillEfx(m_curSkill);
                NvEfxController efxctr = Singlton.getInstance("NvEfxController") as NvEfxController;
                EfxDesc goeffect = efxctr.GetEfxDesc(skilldesc.m_GoEfx);
                if (goeffect == null || (goeffect != null && goeffect.IsFinishMySelf()))/*自己消除自己 或则 无特效*/
                {
                    m_curSkill.m_FinishTagGroup.SetEfxBingGo();
                }


                NvParticle goefx =  null;

                // Mirroring here comes from GetIsMirroEfx, which treats slot 0 as mirrored, while
                // IsMirrorEfx does not.
                goefx = m_EfxCtr.CreateEfx(skilldesc.m_GoEfx, NvGlobalFunc.GetResObj(this.gameObject),
                            casttarget, this.GetIsMirroEfx(), offset, skilldesc.GetGoSpeed()[1]);

                if (goefx != null)
                {
                    m_Character.AddParticle(goefx);
                    m_curSkill.m_FinishTagGroup.AddListenEfx(goefx);
                }
            }
            else
            {
                Utility.DebugLog("check it");
            }
        }
    }

    /// <summary>
    /// True for slots at or below zero, false for positive slots.
    /// </summary>
    public bool GetIsMirroEfx()
    {
        if (this.m_BoxIndex > 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Passes an ended particle to the skill's finish group and to every buff's finish group.
    /// </summary>
    public void EfxFinish(NvParticle particle)
    {
        if (m_curSkill != null)
        {
            m_curSkill.m_FinishTagGroup.SetListenEfx(particle);
        }

        foreach (var buff in m_CurBuffmap.Values)
        {
            buff.m_FinishTagGroup.SetListenEfx(particle);
        }
    }

    /// <summary>
    /// Returns the stored buff with this id, or null when none is stored.
    /// </summary>
    public BuffInstance FindBuffIns(int buffid)
    {
        BuffInstance instance = null;
        m_CurBuffmap.TryGetValue(buffid, out instance);

        return instance;
    }

    /// <summary>
    /// 播放buff
    /// </summary>
    /// <param name="Ins"></param>
    public void ProcessBuff(BuffInstance Ins)
    {
        float offset = GetOffsetOfBuffEfx(Ins);
        if (Ins.m_Buffstate == BuffState.BF_NONE)
        {
            m_CurBuffmap[Ins.m_Desc.m_BuffId] = Ins;
        }
        else if (Ins.m_Buffstate == BuffState.BF_OVER)
        {
            Utility.DebugLogWarning("&&&&&&&&&&&&&&& OverBuff: "+ Ins.m_Desc.m_BuffId+ " player: "+gameObject.name);
            BuffInstance buffinstance  = this.FindBuffIns(Ins.m_Desc.m_BuffId);

            if (buffinstance.m_Efx != null)
            {
                Object.DestroyImmediate(buffinstance.m_Efx.m_Obj);
            }
            Ins.m_FinishTagGroup.SetEfxBingGo();
            Ins.m_FinishTagGroup.SetMoveOver();
            Ins.m_FinishTagGroup.SetAllHurtOver();
            m_CurBuffmap.Remove(Ins.m_Desc.m_BuffId);
        }
        else if (Ins.m_Buffstate == BuffState.BF_ACTION)
        {
            m_CurBuffmap[Ins.m_Desc.m_BuffId] = Ins;

            // A tick has no walk, and its effect end is not awaited here, so those two parts are
            // marked done up front; only the hurt reports and the listened action effect remain.
            m_CurBuffmap[Ins.m_Desc.m_BuffId].m_FinishTagGroup.SetEfxBingGo();
            m_CurBuffmap[Ins.m_Desc.m_BuffId].m_FinishTagGroup.SetMoveOver();

            NvEfxController efxctr = Singlton.getInstance("NvEfxController") as NvEfxController;
            NvSoundController soundctr = Singlton.getInstance("NvSoundController") as NvSoundController;
            soundctr.PlaySe("se_blunt");
            NvParticle attackefx = efxctr.CreateEfx(Ins.m_Desc.m_ActionEfx,
                                                    NvGlobalFunc.GetResObj(this.gameObject)
                                                    , null, false, offset, 1f);

            if (attackefx != null)
            {
                m_Character.AddParticle(attackefx);
                m_CurBuffmap[Ins.m_Desc.m_BuffId].m_FinishTagGroup.AddListenEfx(attackefx);
            }


            float motionlength = m_Character.GetCurMotionLength();
            NvMotionListener motionlistenter = this.gameObject.GetComponent<NvMotionListener>();

			if (motionlistenter != null )
			{
				// The motion event is placed 0.2 s before the current motion ends, in
				// milliseconds. Example: a 1.5 s motion gives 1300.
				MotionEvent throwevt = new MotionEvent((int)(((motionlength - 0.2f) * 1000)), 5, 0, 1, Ins.m_Desc.m_BuffId);
				motionlistenter.AddMotionEvent(throwevt);


				//新增飘字 效果   后部为生效

                this.TellActorsBuffUp(Ins,"","shengxiao");
			}

            if (Ins.m_BuffTargets != null && Ins.m_BuffTargets.Count > 0)
            {
                foreach (HurtInstance hurt in Ins.m_BuffTargets)
                {
                    NvParticle efx = efxctr.CreateEfx(Ins.m_Desc.m_ActionEfx, NvGlobalFunc.GetResObj(hurt.m_Targetobj)
                      , null, false, offset, Ins.m_Desc.GetActionSpeed());
                    NvCharacterView viewctr = hurt.m_Targetobj.GetComponent<NvCharacterView>();
                    NvPlayerBattle battlectr = hurt.m_Targetobj.GetComponent<NvPlayerBattle>();

                    // Each target gets the hurt record first, so its own SetHurtOver can later
                    // report to this buff through the BF_ACTION search.
                    battlectr.SetHurt(hurt);
                    if (efx != null)
                    {
                        viewctr.AddParticle(efx);
                    }
                    if (hurt.m_Stateafterhurt != -1 &&
                        (hurt.m_HurtResult.Contains("hit") || hurt.m_HurtResult.Contains("critical") || hurt.m_HurtResult.Contains("dodge")))
                    {
						m_FightController.TellHurt(hurt);
                    }
                    else if (hurt.m_Stateafterhurt == -1)
                    {
                        // A killing tick also gives the buff a one-second wait before it may
                        // finish.
                        Ins.m_FinishTagGroup.SetWaitToFinishTime(1.0f);
						m_FightController.TellDead(hurt);
                    }
                    else
                    {
                        Utility.DebugLogError("hurt.m_Stateafterhurt:  " + hurt.m_Stateafterhurt + "  hurt.m_HurtResult: " + hurt.m_HurtResult);
                    }

                    viewctr.OnHpMpUpdata(hurt);
                    viewctr.BBattackBegin(hurt);
                    this.TellActorsBuffUp(Ins,"","shengxiao");
                }
             }

            Ins.m_Buffstate = BuffState.BF_WAIT;

            this.TryToDoNextAction();
        }

    }

    /// <summary>
    /// Default skill id from the character id, using integer division. Example: 123456 / 1000 gives
    /// 123, and the result is 1230000.
    /// </summary>
    public int GetDefaultSkillIdByJob()
    {
        return 10000 * (m_Character.m_CharId / 1000);
    }


    public void AddSkillCameraEfxHandle(NvCamerEfxHandle.CameraEfxHandleType type, NvCamerEfxHandle handle)
    {
        m_CameraEfxHandle.AddHandle(type, handle);
    }


    /// <summary>
    /// Looks up the skill by id, then falls back to the default skill for the character id, then to
    /// 5100010. The new instance replaces m_curSkill only when a description was found; otherwise
    /// an error is logged and the previous skill is returned.
    /// </summary>
    public SkillInstance AddSkills(HurtInstance myhurt, int skillid, List<HurtInstance> targetobjs,bool isCritical = false)
    {
        SkillDesc desc = NvGlobalFunc.GetSkillController().GetSkillById(skillid);

        if (desc == null)
        {
            desc = NvGlobalFunc.GetSkillController().GetSkillById(GetDefaultSkillIdByJob());
        }

        if (desc == null)
        {
            desc = NvGlobalFunc.GetSkillController().GetSkillById(5100010);
        }

        SkillInstance instance = new SkillInstance(this.gameObject, desc,
                                                            SkillState.SS_BEFORE, myhurt, isCritical, targetobjs);

        if (desc != null && instance != null)
        {
            m_curSkill = instance;
        }
        else
        {
            Utility.DebugLogError(" Check it !!!    AddSkills  desc!=null && Instance != null:  skillid: " + skillid);
        }

        return m_curSkill;
    }


    /// <summary>
    /// The action is over only when both the skill and all buffs report finished.
    /// </summary>
    private bool IsNeedToDoNextAction()
    {
        bool isBuffOver = this.IsAllBuffProcessed();
        bool isSkillOver = this.IsAllSkillProcessed();

        if (isBuffOver && isSkillOver)//皆处理结束
        {
            return true;
        }
        else//存在技能或者buff未处理结束
        {
            return false;
        }
    }

    /// <summary>
    /// No current skill counts as finished.
    /// </summary>
    private bool IsAllSkillProcessed()
    {
        if (m_curSkill != null)
        {
            if (!m_curSkill.m_FinishTagGroup.IsAllFinish())
            {
                return false;
            }

        }
        return true;
    }

    /// <summary>
    /// Every buff must be in BF_WAIT with all finish parts done. A buff still in BF_NONE therefore
    /// blocks the end of the action until a hit starts it. An empty map counts as done.
    /// </summary>
    private bool IsAllBuffProcessed()
    {
        foreach (BuffInstance buff in m_CurBuffmap.Values)
        {
            if (buff.m_Buffstate != BuffState.BF_WAIT)//buff 状态必须是BF_WAIT 
            {
                return false;
            }

            if (!buff.m_FinishTagGroup.IsAllFinish())
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Called after each completion signal. When everything is finished, the skill is dropped, the
    /// guard flag is set, the fight controller is told the attack is over and the Over camera
    /// handlers run.
    /// </summary>
    public void TryToDoNextAction()
    {
        if (!m_IsAlreadyDoNextAction && this.IsNeedToDoNextAction())
        {
            if (m_curSkill != null)
            {
                PopSkillInstance();
            }

            m_IsAlreadyDoNextAction = true;

            m_FightController.OnOverOneAttack();
            m_CameraEfxHandle.DoHandler(NvCamerEfxHandle.CameraEfxHandleType.Over);
        }
    }


    public delegate void waitforfun();
    /// <summary>
    /// Calls the handler after the given seconds through a coroutine on this component. Unity stops
    /// the coroutine if the component's GameObject is deactivated or destroyed.
    /// </summary>
    public void WaitForNextAction(float timewait, waitforfun handle)
    {
        StartCoroutine(this.DoWait(timewait, handle));
    }

    IEnumerator DoWait(float timewait, waitforfun handle)
    {
        yield return new WaitForSeconds(timewait);
        handle();

    }

    public void PopSkillInstance()
    {
        Utility.DebugLogWarning("PopSkillInstance");
		m_curSkill = null;
    }

    /// <summary>
    /// Plays the go motion once at GetGoSpeed()[0] and the voice from GetSkillActionSound. The
    /// skill name is shown only when the object has an NvCharacterModule.
    /// </summary>
    public void DoSkillInstance(SkillInstance instance)
    {
        SkillDesc skilldesc = instance.m_Desc;
        m_Character.PlayMotion(skilldesc.m_GoMotion, WrapMode.Once, skilldesc.GetGoSpeed()[0]);

        NvCharacterModule module = this.gameObject.GetComponent<NvCharacterModule>();

        NvSoundController controller = Singlton.getInstance("NvSoundController") as NvSoundController;
        string music = GetSkillActionSound(skilldesc.m_SkillType);

        controller.PlaySe(music);

        if (module != null)
        {
            
            m_Character.SetSkillNameText(skilldesc.m_SkillName);
        }
    }

    public int GetBoxIndex()
    {
        return this.m_BoxIndex;
    }


    /// <summary>
    /// Picks one target in order of preference: the first enemy, else the first target whose slot
    /// differs from this unit's, else the first target. An empty list gives null.
    /// </summary>
    public HurtInstance GetOneHurtObj(List<HurtInstance> hurtlist)
    {
        if (hurtlist.Count > 0)
        {
            List<HurtInstance> tempHurtList = GetHurtInstanceNotContainsMyTeam(hurtlist);
            if (tempHurtList.Count > 0)
            {
                return tempHurtList[0];
            }
            else
            {
                foreach (HurtInstance hurt in hurtlist)
                {
                    NvPlayerBattle battleobj = hurt.m_Targetobj.GetComponent<NvPlayerBattle>();
                    if (battleobj && battleobj.GetBoxIndex() !=this.GetBoxIndex())
                    {
                        return hurt;
                    }
                }

            }
            return hurtlist[0];
        }
        else
        {
            return null;
        }
    }


    /// <summary>
    /// Maps the chosen target to a slot index for type-2 effects. Move type 1 turns column 1, 2 or
    /// 3 into 2, 5 or 8, and move type 0 turns row 1, 2 or 3 into 4, 5 or 6; both keep the sign of
    /// that column or row. Move type 2 returns the target's own slot. Every other case returns 0.
    /// Example: column -2 gives -5.
    /// </summary>
    public int GetOneBoxMoveIndex(int efxid)
    {
        SkillInstance skillins = m_curSkill;

        EfxDesc desc = m_EfxCtr.GetEfxDesc(efxid);

        if (desc.m_EfxType != 2)
        {
            Utility.DebugLogError("===>desc.m_EfxType: " + desc.m_EfxType);
            return 0;
        }

        if (skillins.m_SkillTargets.Count <=0 )
        {
            Utility.DebugLogError("Check it! instance.m_SkillTargets.Count<=0");
            return 0;
        }

        HurtInstance hurtins = GetOneHurtObj(skillins.m_SkillTargets);

        if (hurtins == null)
        {
            Utility.DebugLogError("hurtins==null");
            return 0;
        }

        
        if (desc.m_OneBoxMoveType == 1)
        {
            NvPlayerBattle hurtplayer =  hurtins.m_Targetobj.GetComponent<NvPlayerBattle>();
            int tempcolumnindex = m_BattleBoxCtr.GetColumnIndex(hurtplayer.m_BoxIndex);
            int tempint = Mathf.Abs(tempcolumnindex);

            if (tempint == 1)
            {
                return 2 * (tempcolumnindex > 0 ? 1 : -1);
            }
            else if (tempint == 2)
            {
                return 5 * (tempcolumnindex > 0 ? 1 : -1);
            }
            else if (tempint == 3)
            {
                return 8 * (tempcolumnindex > 0 ? 1 : -1);
            }
        }
        else if (desc.m_OneBoxMoveType == 2)
        {
            NvPlayerBattle hurtplayer = hurtins.m_Targetobj.GetComponent<NvPlayerBattle>();
            return hurtplayer.m_BoxIndex;

        }
        else if(desc.m_OneBoxMoveType == 0)
        {
            NvPlayerBattle hurtplayer = hurtins.m_Targetobj.GetComponent<NvPlayerBattle>();
            int temprowindex = m_BattleBoxCtr.GetRowIndex(hurtplayer.m_BoxIndex);
            int tempint = Mathf.Abs(temprowindex);

            if (tempint == 1)
            {
                return 4 * (temprowindex > 0 ? 1 : -1);
            }
            else if (tempint == 2)
            {
                return 5 * (temprowindex > 0 ? 1 : -1);
            }
            else if (tempint == 3)
            {
                return 6 * (temprowindex > 0 ? 1 : -1);
            }
			return 0;
        }
        return 0;
    }

    /// <summary>
    /// Half of the largest bounds z among the attacker and all skill targets. Example: attacker 1.2
    /// and targets 0.8 and 2.0 give 1.0. Each target must have a character view.
    /// </summary>
    public float GetOffsetOfSkillEfx(SkillInstance skill)
    {
        float offset = 0;

        Vector3 pivot = m_Character.GetBoundSizes();
        offset = pivot.z;

        if (skill.m_SkillTargets != null)
        {
            foreach (HurtInstance hurt in skill.m_SkillTargets)
            {
                NvCharacterView targetview = hurt.m_Targetobj.GetComponent<NvCharacterView>();
                pivot = targetview.GetBoundSizes();

                if (offset < pivot.z)
                {
                    offset = pivot.z;
                }
            }
        }

        return offset/2;
    }

    /// <summary>
    /// Same rule as GetOffsetOfSkillEfx, applied to the buff's targets.
    /// </summary>
    public float GetOffsetOfBuffEfx(BuffInstance buffs)
    {
        float offset = 0;

        Vector3 pivot = m_Character.GetBoundSizes();
        offset = pivot.z;

        if (buffs.m_BuffTargets != null)
        {
            foreach (HurtInstance hurt in buffs.m_BuffTargets)
            {
                NvCharacterView targetview = hurt.m_Targetobj.GetComponent<NvCharacterView>();
                pivot = targetview.GetBoundSizes();

                if (offset < pivot.z)
                {
                    offset = pivot.z;
                }
            }
        }

        return offset / 2;
    }
    
    /// <summary>
    /// Target objects of the current skill, or an empty list when there is none.
    /// </summary>
    public List<GameObject> GetTargets()
    {
        List<GameObject> returnlist = new List<GameObject>();

        if (m_curSkill != null)
        {
            if (m_curSkill.m_SkillTargets.Count > 0)
            {
                foreach (HurtInstance ins in m_curSkill.m_SkillTargets)
                {
                    returnlist.Add(ins.m_Targetobj);
                }
            }
        }

        return returnlist;
    }


    public bool IsOverOneAction()
    {
        return IsNeedToDoNextAction();
    }

    /// <summary>
    /// Replaces the slot with a new item marked as not yet used successfully.
    /// </summary>
    public void SetSkillForSkillQueue(int skillindex,string str)
    {
        m_SkillQueue[skillindex] = new SkillQueueItem(str,false);
    }


    /// <summary>
    /// Remembers which slot was used and stores whether it succeeded. The index must be 0 to 2.
    /// </summary>
    public void SetCurSkillForSkillQueue(int index,bool Issucces)
    {
        m_CurSkillIndex = index;
        m_SkillQueue[m_CurSkillIndex].m_IsUseSkillSucess = Issucces;
    }

    /// <summary>
    /// Returns the array itself, so a caller's changes to the items affect this queue.
    /// </summary>
    public SkillQueueItem[] GetAllSkillItem()
    {
        return m_SkillQueue;
    }

    public int GetCurSkillIndex()
    {
        return m_CurSkillIndex;
    }



    /// <summary>
    /// Only negative slots are mirrored; slot 0 is not.
    /// </summary>
    public bool IsMirrorEfx()
    {
        if (this.m_BoxIndex < 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    private void OnDestroy()
    {
    }

}
