using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight's actions in order (round after round): DoOneAction hands the next one to the view,
/// with the actor's place in its three-skill queue; after the last one the fight is over.
/// </summary>
public class NvFightModel : ModelBase
{
    private NvFightController m_FightController;
    private NvFightView m_FightView;
    private List<ActionClassBase> mActions = new List<ActionClassBase>();
    private Dictionary<int, int> mActorTurns = new Dictionary<int, int>();
    private MsgFightRound mRound;
    private int mNext = 0;

    private void initialize()
    {
        m_FightController = Controller as NvFightController;
    }

    private void Load()
    {
        if (mRound == m_FightController.m_FightRound)
            return;
        mRound = m_FightController.m_FightRound;
        mActions.Clear();
        mActorTurns.Clear();
        mNext = 0;
        if (mRound != null && mRound.round != null && mRound.round.Round != null)
        {
            foreach (FightRoundBase round in mRound.round.Round)
            {
                if (round != null && round.action != null)
                    mActions.AddRange(round.action);
            }
        }
    }

    public ActionClassBase GetAction(int index)
    {
        Load();
        return index < mActions.Count ? mActions[index] : null;
    }

    public void DoOneAction()
    {
        Load();
        if (m_FightView == null)
            m_FightView = m_FightController.findView("NvFightView") as NvFightView;
        if (mNext >= mActions.Count)
        {
            m_FightController.OverFight();
            return;
        }
        ActionClassBase act = mActions[mNext++];
        int box = act.actor.side == 1 ? act.actor.position : -act.actor.position;
        int turn;
        mActorTurns.TryGetValue(box, out turn);
        if (act.action_type != "buff")
            mActorTurns[box] = turn + 1;
        GameObject actor = m_FightController.GetObjByBoxIndex(box);
        m_FightController.SetActing(actor != null ? actor.GetComponent<NvPlayerBattle>() : null);
        m_FightView.DoOneAction(turn % 3, act);
    }
}
