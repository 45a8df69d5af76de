/// <summary>
/// The "battle begins" banner (with the dungeon's step, cur/max): it shows for a while, closes by
/// itself and then tells its listeners.
/// </summary>
public class NvUIBattleBegin : NvUIBattleBanner
{
    public UILabel m_StepLabel;

    public NvUIBattleBegin()
    {
        m_ShowTime = 1.5f;
    }

    public void SetBattleStep(int cur, int max)
    {
        m_StepLabel.text = max > 0 ? "Battle " + cur + "/" + max : string.Empty;
    }
}
