/// <summary>
/// The two values a SkillInstance's m_SkillState can take.
/// </summary>
public enum SkillState { SS_BEFORE, SS_BINGO }
