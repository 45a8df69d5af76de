using UnityEngine;

/// <summary>
/// The end banner of a world boss fight: won or lost, or the boss ran away.
/// </summary>
public class NvUIBattleBossFightEnd : NvUIDialogBase
{
    public UILabel m_ResultLabel;

    public void SetResult(int result, bool runAway)
    {
        m_ResultLabel.text = runAway ? "The boss ran away" : (result == 1 ? "Victory" : "Defeat");
    }
}
