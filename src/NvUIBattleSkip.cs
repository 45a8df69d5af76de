/// <summary>
/// Shown while a fight is being skipped.
/// </summary>
public class NvUIBattleSkip : NvUIDialogBase
{
}
