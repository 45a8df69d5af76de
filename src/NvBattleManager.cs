using System.Collections.Generic;

/// <summary>
/// What kind of battle is under way and, in a dungeon, which of its fights (step).
/// </summary>
public class NvBattleManager : Singlton
{
    public class HelpSkill
    {
        public int school;
        public int skill_id;
    }

    public BattleMode m_BattleType = BattleMode.DungeonBattle;
    public int m_CurStep = 1;

    private List<HelpSkill> mHelpSkills;

    void Awake()
    {
        mHelpSkills = NvSkillController.LoadTable<HelpSkill>("help_skills");
    }

    public BattleMode GetBattleType()
    {
        return m_BattleType;
    }

    public int GetCurStep()
    {
        return m_CurStep;
    }

    public int GetHelpAttackSkillIdByJob(int school)
    {
        foreach (HelpSkill help in mHelpSkills)
        {
            if (help.school == school)
                return help.skill_id;
        }
        return 0;
    }

    /// <summary>
    /// The raid mode (RaidBossType as int) of the next raid battle.
    /// </summary>
    public int Rb_type;

    /// <summary>
    /// The raid boss fight the raid handed over, for the fight scene to play.
    /// </summary>
    public MsgFightRound m_RaidBattleMsg;
}
