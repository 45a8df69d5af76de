using System;

/// <summary>
/// The requirements of a recipe screen: the gold cost and the building level.
/// </summary>
[Serializable]
public class NvEquipBaseDisplayGroup
{
    public NvUILabel mGoldName;
    public NvUILabel mGoldNumber;
    public NvUILabel mBuildingBaseLine;
    public NvUILabel mBuildingRequipLv;
}
