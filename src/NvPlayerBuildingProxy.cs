/// <summary>
/// The player's buildings and what building each kind needs.
/// </summary>
public class NvPlayerBuildingProxy : NvProxy
{
    private bool mConsDetailDirty = false;

    /// <summary>
    /// The player's goods changed: the building requirements shown are asked for again.
    /// </summary>
    public void SetConsDetailDirty()
    {
        mConsDetailDirty = true;
    }
}
