/*
 * Drives one fight from the request to the end screens. Replies come in through the Receive
 * methods, which store the round and start PrepareFight; after the begin UI, BeginToFight hands
 * the first action to the view, and each finished attack (OnOverOneAttack) waits m_ActionInterval
 * before asking NvFightModel for the next, until the model calls OverFight. The fighters
 * dictionary, keyed by signed box (ours positive, theirs negative), is filled by the fighter
 * creator and read by the model, and mIsOver keeps late callbacks from acting on a finished fight.
 * ResetFight clears the fighters and asks again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// Runs a fight: asks the server for it (20002 with the dungeon id the player entered), has the
/// view load the fight UI, make the fighters and show the begin banner, then plays the actions one
/// by one through the model until the last, and the end and reward dialogs after it.
/// </summary>
public class NvFightController : ControllerBase
{
    public NvFightModel m_FightModel;
    public NvFightView m_FightView;
    public Transform m_FighterRoot;
    public float m_ActionInterval = 0.3f;
    public string m_VillageScene = "Scene - MainMenu";

    public MsgFightRound m_FightRound;
    public MsgExploreDungeon m_DungeonMsg;
    public MsgPKRound m_PkMsg;
    public Dictionary<int, HashSet<int>> m_MotionDic = new Dictionary<int, HashSet<int>>();

    private Dictionary<int, GameObject> mFighters = new Dictionary<int, GameObject>();
    private NvPlayerBattle mActing;
    private bool mIsOver = false;
    private int mIsReFight = 0;

    void Awake()
    {
        // Model and view are registered in Awake, before Start asks for the fight, so both are in
        // place when replies and requestModel calls arrive.
        addModel(m_FightModel);
        addView(m_FightView);
    }

    /// <summary>
    /// A raid boss fight was already asked for by the raid (100006); it is played as it came.
    /// </summary>
    void Start()
    {
        // The raid's stored reply goes straight to ReceiveFightJson, so no dungeon request is
        // sent; every other battle type asks the server.
        NvBattleManager battle = Singlton.getInstance("NvBattleManager") as NvBattleManager;
        if (battle.GetBattleType() == BattleMode.ChanllegeInRaidBoss)
            ReceiveFightJson(battle.m_RaidBattleMsg);
        else
            RequestFight();
    }

    private void RequestFight()
    {
        // The dungeon id is read at request time, and ResetFight calls this again, so a retry asks
        // for whatever dungeon is current then.
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_EXPLORE_DUNGEON);
        arg.modifyField("dungeon_id", NvPlayerManager.getInstance().GetDungeonId().ToString());
        m_FightModel.requestNetworkMessage((uint)ENetworkCmd.eNC_MSG_EXPLORE_DUNGEON, arg);
    }

    void Update()
    {
        // The acting fighter is polled every frame; OnOverOneAttack, SkipBattle and ResetFight set
        // mActing to null to stop this.
        if (mActing != null)
            mActing.TryToDoNextAction();
    }

    // ---------------------------------------------------------------- replies
    public void ReceiveFightJson(MsgFightRound msg)
    {
        // Each entry point clears the messages that aren't its own, so GetCurMsg returns the kind
        // of reply this fight came from.
        m_DungeonMsg = null;
        m_PkMsg = null;
        ReceiveFight(msg);
    }

    public void ReceiveDungeonJson(MsgExploreDungeon msg)
    {
        m_DungeonMsg = msg;
        m_PkMsg = null;
        ReceiveFight(msg);
    }

    public void ReceivePKJson(MsgPKRound msg)
    {
        m_DungeonMsg = null;
        m_PkMsg = msg;
        ReceiveFight(msg);
    }

    public void ReceiveTrainJson(MsgExploreDungeon msg)
    {
        // A training reply is handled exactly like a dungeon one.
        ReceiveDungeonJson(msg);
    }

    /// <summary>
    /// A refused fight goes back to the area scene with the server's reason.
    /// </summary>
    private void ReceiveFight(MsgFightRound msg)
    {
        // A null reply shows an empty message box; either way ReturnScene resets the step to 1 and
        // leaves the fight.
        if (msg == null || !msg.isSuccess)
        {
            Utility.DebugLogError("NvFightController: fight refused: " + (msg != null ? msg.error : "no reply"));
            (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).showMessageBox(msg != null ? msg.error : string.Empty,
                string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
            ReturnScene();
            return;
        }
        m_FightRound = msg;
        // mIsOver is cleared for the new round, so a fight after ResetFight can run and end again.
        mIsOver = false;
        StartCoroutine(PrepareFight());
    }

    private IEnumerator PrepareFight()
    {
        // The UI scene is loaded only when its root object is absent; after a reset the loaded UI
        // is reused.
        if (GameObject.Find("FightUIRoot") == null)
            m_FightView.LoadUIScene();
        // Waits one frame at a time until the root exists or the view reports the load done.
        while (GameObject.Find("FightUIRoot") == null && !m_FightView.IsLoadUIOK())
            yield return null;
        m_FightView.InitUIForFight();
        m_FightView.PreLoadParticesNeed();
        m_FightView.PreLoadMotions();
        m_FightView.CreateFightPlayerByJson();
        // Each fighter's first three skills fill queue slots 0 to 2, the same slots NvFightModel
        // picks with turn % 3; a fighter with no skills array gets none.
        foreach (KeyValuePair<int, GameObject> fighter in mFighters)
        {
            int[] skills = fighter.Value.GetComponent<NvCharacterModule>().m_ActorBase.skills;
            for (int i = 0; skills != null && i < skills.Length && i < 3; i++)
                m_FightView.SetSkillForSkillQueue(i, fighter.Key, skills[i]);
        }
        m_FightView.BeginFightUI();
    }

    // ---------------------------------------------------------------- the fight
    public void BeginToFight()
    {
        m_FightView.BeginToDoOneAction();
    }

    /// <summary>
    /// The model starts an action of this fighter; it is done when the fighter says so.
    /// </summary>
    public void SetActing(NvPlayerBattle battle)
    {
        mActing = battle;
    }

    public void OnOverOneAttack()
    {
        // Callbacks that arrive after the end, such as from a skipped fight, are ignored.
        if (mIsOver)
            return;
        // Clearing mActing stops Update polling the finished fighter during the pause.
        mActing = null;
        StartCoroutine(NextAction());
    }

    private IEnumerator NextAction()
    {
        yield return new WaitForSeconds(m_ActionInterval);
        // After the pause the model hands out the next action, or calls OverFight when none is
        // left.
        requestModel("NvFightModel", "DoOneAction");
    }

    /// <summary>
    /// After the last action: the winners take their pose and the end banner shows.
    /// </summary>
    public void OverFight()
    {
        // Both the model and SkipBattle can call this; the flag makes it run only once per round.
        if (mIsOver)
            return;
        mIsOver = true;
        m_FightView.CloseBattleHud();
        foreach (GameObject fighter in mFighters.Values)
        {
            NvCharacterModule module = fighter.GetComponent<NvCharacterModule>();
            bool ours = fighter.GetComponent<NvPlayerBattle>().GetBoxIndex() > 0;
            // A fighter poses when alive and on the winning side: on a win our living fighters
            // (box > 0), on a loss theirs.
            if (module.m_CurHp > 0 && ours == IsWin())
                fighter.GetComponent<NvCharacterView>().PlayMotion(1009, WrapMode.Loop, 1f);
        }
        m_FightView.OpenFightOverUI();
    }

    /// <summary>
    /// The fight UI's skip button: what the rest of the actions do to the fighters is shown at
    /// once, and the fight ends.
    /// </summary>
    public void SkipBattle()
    {
        // Does nothing before a reply has arrived or once the fight is over.
        if (mIsOver || m_FightRound == null)
            return;
        m_FightView.BeginSkipBattle();
        // Stopping coroutines drops a pending NextAction, so no further action starts during the
        // skip.
        StopAllCoroutines();
        mActing = null;
        // TakeRest marks every remaining action as played; each defender's hp and mp changes are
        // applied at once, and a battle_status of -1 makes it die.
        foreach (ActionClassBase act in m_FightModel.TakeRest())
        {
            if (act.others == null)
                continue;
            foreach (DefendersClassBase other in act.others)
            {
                GameObject obj = GetObjByBoxIndexAndTeamId(other.position, other.side);
                NvCharacterView view = obj.GetComponent<NvCharacterView>();
                view.OnHpMpUpdata(other.hp_delta, other.mp_delta);
                if (other.battle_status == -1)
                    view.OnDead();
            }
        }
        m_FightView.CloseSkipBattle();
        OverFight();
    }

    public bool IsOverFight()
    {
        return mIsOver;
    }

    public bool IsWin()
    {
        // A result of 1 is a win; no reply counts as a loss.
        return m_FightRound != null && m_FightRound.result == 1;
    }

    public bool IsFallBecauseTimesOver()
    {
        return m_FightRound != null && m_FightRound.time_over == 1;
    }

    public bool IsMyFirstAttack()
    {
        ActionClassBase first = m_FightModel.GetAction(0);
        // True when the first action's actor is on side 1, ours; false when there are no actions.
        return first != null && first.actor.side == 1;
    }

    public MsgBase GetCurMsg()
    {
        // The dungeon or PK reply comes before the plain round, since only the Receive method that
        // took it leaves it set.
        if (m_DungeonMsg != null)
            return m_DungeonMsg;
        if (m_PkMsg != null)
            return m_PkMsg;
        return m_FightRound;
    }

    // ---------------------------------------------------------------- fighters
    public void AddFighter(int box, GameObject obj)
    {
        // A second fighter at the same box replaces the first in the dictionary.
        mFighters[box] = obj;
    }

    public GameObject GetObjByBoxIndex(int box)
    {
        GameObject obj;
        mFighters.TryGetValue(box, out obj);
        return obj;
    }

    /// <summary>
    /// Side 1 is ours (box = position), side 2 theirs (box = -position).
    /// </summary>
    public GameObject GetObjByBoxIndexAndTeamId(int position, int side)
    {
        // Position 3 on side 2 gives box -3; any side other than 1 is treated as theirs.
        return GetObjByBoxIndex(side == 1 ? position : -position);
    }

    public GameObject GetGameObjectByIndex(int gid)
    {
        return GetObjByBoxIndex(gid);
    }

    public Dictionary<int, GameObject> GetPlayerTeam(int box)
    {
        Dictionary<int, GameObject> team = new Dictionary<int, GameObject>();
        foreach (KeyValuePair<int, GameObject> fighter in mFighters)
        {
            // Groups by sign: box 2 returns every fighter with a positive key, and a negative box
            // returns those at zero or below.
            if ((fighter.Key > 0) == (box > 0))
                team[fighter.Key] = fighter.Value;
        }
        return team;
    }

    public void SetHelpCharactorVisable(int box, bool visible)
    {
        GameObject helper = GetObjByBoxIndex(box);
        if (helper != null)
            helper.SetActiveRecursively(visible);
    }

    public string GetName(int charId, int box)
    {
        GameObject obj = GetObjByBoxIndex(box);
        // The name is read from the fighter at the box, or is empty when none stands there.
        return obj != null ? obj.GetComponent<NvCharacterModule>().m_ActorBase.name : string.Empty;
    }

    public string GetResNameById(int skillId)
    {
        SkillDesc skill = NvGlobalFunc.GetSkillController().GetSkillById(skillId);
        return skill != null ? skill.m_IconRes : string.Empty;
    }

    public void TellHurt(HurtInstance hurt)
    {
        hurt.m_Targetobj.GetComponent<NvPlayerBattle>().Hurt(hurt);
    }

    public void TellDead(HurtInstance hurt)
    {
        hurt.m_Targetobj.GetComponent<NvPlayerBattle>().Dead(hurt);
    }

    public void PlayCameraAnimationInBattle(GameObject attacker, NvPlayerBattle battle, FightCamAnimCtr.OnAnimOver onOver, NvTimerController.OnIsCanDo canStop)
    {
        FightCamAnimCtr cam = FindObjectOfType(typeof(FightCamAnimCtr)) as FightCamAnimCtr;
        // Without a camera animator the callback runs at once, so the fight goes on without the
        // camera move.
        if (cam != null)
            cam.PlayAnim(onOver, canStop);
        else
            onOver();
    }

    // ---------------------------------------------------------------- pets shown in the fight
    public NvFormingProxy.FormingCharacter[] GetOurPetListDungeon()
    {
        // Both of our lists read p1; the PK opponent list reads p2.
        return PetList(m_FightRound.p1);
    }

    public NvFormingProxy.FormingCharacter[] GetOurPetListPK()
    {
        return PetList(m_FightRound.p1);
    }

    public NvFormingProxy.FormingCharacter[] GetOtherPetListPK()
    {
        return PetList(m_FightRound.p2);
    }

    private NvFormingProxy.FormingCharacter[] PetList(Dictionary<string, FightActorBase> team)
    {
        List<NvFormingProxy.FormingCharacter> list = new List<NvFormingProxy.FormingCharacter>();
        // A missing team gives an empty array; hp is filled with the fighter's max_hp, not its
        // current hp.
        if (team != null)
        {
            foreach (FightActorBase actor in team.Values)
            {
                NvFormingProxy.FormingCharacter chara = new NvFormingProxy.FormingCharacter();
                chara.characterId = actor.chara_id;
                chara.name = actor.name;
                chara.characterLv = actor.chara_lv;
                chara.rank = actor.rank;
                chara.school = actor.school;
                chara.hp = actor.max_hp;
                list.Add(chara);
            }
        }
        return list.ToArray();
    }

    // ---------------------------------------------------------------- after the fight
    public int GetCurBattleStep()
    {
        return (Singlton.getInstance("NvBattleManager") as NvBattleManager).GetCurStep();
    }

    public int GetMaxBattleStep()
    {
        // Falls back to 3 when no maximum has been saved in PlayerPrefs.
        return PlayerPrefs.HasKey("current_maxbattle_id") ? PlayerPrefs.GetInt("current_maxbattle_id") : 3;
    }

    public bool GetEnableQuit()
    {
        return true;
    }

    public void SetIsReFight(int reFight)
    {
        mIsReFight = reFight;
    }

    public void SetStep(int step)
    {
        (Singlton.getInstance("NvBattleManager") as NvBattleManager).m_CurStep = step;
    }

    /// <summary>
    /// The next fight (or the same one again after a revival): the fighters go and a new fight is
    /// asked for.
    /// </summary>
    public void ResetFight()
    {
        // Coroutines stop first so a pending NextAction or PrepareFight doesn't run against the
        // fighters being destroyed.
        StopAllCoroutines();
        mActing = null;
        foreach (GameObject fighter in mFighters.Values)
            Destroy(fighter);
        // The dictionary is emptied so the next reply's fighters don't mix with the old boxes.
        mFighters.Clear();
        m_FightView.ResetFight();
        RequestFight();
    }

    /// <summary>
    /// Refused fights and OverFightReturnScene end here: the battle step goes back to 1 and the
    /// area scene opens.
    /// </summary>
    public void ReturnScene()
    {
        (Singlton.getInstance("NvBattleManager") as NvBattleManager).m_CurStep = 1;
        (Singlton.getInstance("AreaSceneSingltonControler") as AreaSceneSingltonControler).Open(false, null, null);
    }

    public void OverFightReturnScene()
    {
        ReturnScene();
    }

    public void OverFightReturnVilliage()
    {
        (Singlton.getInstance("NvBattleManager") as NvBattleManager).m_CurStep = 1;
        // The step goes back to 1 before the village scene loads.
        Application.LoadLevel(m_VillageScene);
    }
}
