/// <summary>
/// The raid score dialog; the view keeps a field of it, and nothing opens it.
/// </summary>
public class NvUIRaidBossScore : NvRaidDlgBase
{
}
