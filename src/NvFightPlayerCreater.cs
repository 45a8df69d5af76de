/*
 * Builds the fighter objects for the controller's current round: CreateFightPlayerByJson reads p1
 * as side 1 and p2 as side 2, and Create turns each team entry into a copy of the prefab, placed
 * at its box, with its module and view filled, an NvPlayerBattle added, and the object registered
 * with the controller by box.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the fighters of a fight from its reply: one object per fighter (from the fighter prefab)
/// with NvCharacterView, NvCharacterModule and NvPlayerBattle, standing at its box.
/// </summary>
public class NvFightPlayerCreater
{
    public const string FighterPrefab = "Battle/Fighter";

    private NvFightController m_FightController;
    private NvFightView m_FightView;

    public NvFightPlayerCreater(NvFightController ctrl, NvFightView view)
    {
        m_FightController = ctrl;
        m_FightView = view;
    }

    public void CreateFightPlayerByJson()
    {
        MsgFightRound round = m_FightController.m_FightRound;
        Create(round.p1, 1);
        Create(round.p2, 2);
    }

    private void Create(Dictionary<string, FightActorBase> team, int side)
    {
        if (team == null)
            return;
        // The prefab and the appearance manager are fetched once per team.
        Object prefab = NvGlobalFunc.ResourceLoad(FighterPrefab);
        NvAppearanceController apps = Singlton.getInstance("NvAppearanceController") as NvAppearanceController;
        foreach (KeyValuePair<string, FightActorBase> entry in team)
        {
            FightActorBase actor = entry.Value;
            // The team key is the position as text, so key "3" on side 2 becomes box -3 and the
            // object "Theirs3"; a key that is not a number makes int.Parse throw.
            int position = int.Parse(entry.Key);
            int box = side == 1 ? position : -position;
            GameObject obj = Utility.Instantiate(prefab) as GameObject;
            obj.name = (side == 1 ? "Ours" : "Theirs") + position;
            obj.transform.parent = m_FightController.m_FighterRoot;
            obj.transform.position = NvGlobalFunc.GetFightPostionController().GetPostion(box);

            NvCharacterModule module = obj.GetComponent<NvCharacterModule>();
            module.m_ActorBase = actor;
            module.m_MaxHp = actor.max_hp;
            module.m_CurHp = actor.hp;

            NvCharacterView view = obj.GetComponent<NvCharacterView>();
            view.m_Chargid = box;
            view.m_CharId = actor.chara_id;
            view.m_Appearance = apps.GetAppearance(actor.chara_id, view.m_AppearanceId);
            if (view.m_NameLabel != null)
                view.m_NameLabel.text = actor.name + " Lv." + actor.chara_lv;
            view.ShowHp();

            // Registering by box is what lets the controller and model find this fighter for
            // actions and skips.
            NvPlayerBattle battle = obj.AddComponent<NvPlayerBattle>();
            battle.InitValue(box);
            m_FightController.AddFighter(box, obj);
            view.PlayMotion(1000, WrapMode.Loop, 1f);
        }
    }
}
