/// <summary>
/// Says which side attacks first, closes by itself and then tells its listeners.
/// </summary>
public class NvUIBattleFirstAttackShow : NvUIBattleBanner
{
    public UILabel m_Label;

    public NvUIBattleFirstAttackShow()
    {
        m_ShowTime = 1f;
    }

    public void SetIsMyFirst(bool isMyFirst)
    {
        m_Label.text = isMyFirst ? "You attack first" : "They attack first";
    }
}
