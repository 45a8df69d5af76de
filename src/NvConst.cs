/// <summary>
/// Build-wide switches.
/// </summary>
public class NvConst
{
    public const bool kIsDebugBuild = false;
}
