/// <summary>
/// One of an actor's three queued skills as the battle HUD shows it: its icon and whether its use
/// succeeded.
/// </summary>
public class SkillQueueItem
{
    public string m_IconRes;
    public bool m_IsUseSkillSucess;

    public SkillQueueItem(string iconRes, bool isUseSkillSucess)
    {
        m_IconRes = iconRes;
        m_IsUseSkillSucess = isUseSkillSucess;
    }
}
