using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the raid boss mode: joins its model and view, loads the raid UI scene over the running
/// one and, once it is there, opens the raid area.
/// </summary>
public class NvRaidBossController : ControllerBase
{
    public NvRaidBossModel m_Model;
    public NvRaidBossView m_View;
    public string m_FightScene = "Scene - Fight";

    void Awake()
    {
        // The model's initialize looks the view up, and the view's the model, so the view is
        // initialised once more after both are in.
        addView(m_View);
        addModel(m_Model);
        m_View.initialize();
    }

    void Start()
    {
        StartCoroutine(OpenRaid());
    }

    private IEnumerator OpenRaid()
    {
        m_View.LoadUIScene();
        while (!m_View.IsLoadUIOK())
        {
            yield return null;
        }
        m_View.InitUIForRaid();
    }

    /// <summary>
    /// Hands a raid boss fight (the reply to 100006) over to the battle: the fight scene plays it
    /// in raid boss mode.
    /// </summary>
    public void GotoBattle(MsgRaidBossBattle msg)
    {
        NvBattleManager battle = Singlton.getInstance("NvBattleManager") as NvBattleManager;
        battle.m_BattleType = BattleMode.ChanllegeInRaidBoss;
        battle.m_CurStep = 1;
        battle.m_RaidBattleMsg = msg;
        (Singlton.getInstance("SceneManager") as SceneManager).ChangeScene(m_FightScene);
    }
}
