using System.Collections.Generic;

/// <summary>
/// The player's buildings: each built one with its level.
/// </summary>
public class NvPlayerBuildingProxy : NvProxy
{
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
