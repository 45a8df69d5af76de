/// <summary>
/// The end banner (victory, defeat, or defeat because the time ran out): it shows for a while,
/// closes by itself and then tells its listeners.
/// </summary>
public class NvUIBattleEnd : NvUIBattleBanner
{
    public UILabel m_ResultLabel;

    public NvUIBattleEnd()
    {
        m_ShowTime = 2f;
    }

    public void SetResult(int result, bool timesOver)
    {
        m_ResultLabel.text = result == 1 ? "Victory" : (timesOver ? "Defeat: time is up" : "Defeat");
    }
}
