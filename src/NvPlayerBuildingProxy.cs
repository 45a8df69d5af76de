using System.Collections.Generic;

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

    public class NvBuildingInstance
    {
        public int buildingId;
        public int level;
    }

    private List<NvBuildingInstance> mBuildingInstances = new List<NvBuildingInstance>();

    /// <summary>
    /// The built buildings of that id, or null when there is none.
    /// </summary>
    public void GetAllBuildingInstance(int buildingId, out List<NvBuildingInstance> instances)
    {
        instances = mBuildingInstances.FindAll(b => b.buildingId == buildingId);
        if (instances.Count == 0)
        {
            instances = null;
        }
    }
}
