using System.Collections.Generic;

/// <summary>
/// One kind of building in the building list reply: whether it can be built, how many the player
/// has and may have.
/// </summary>
public class BuildingKindAtom
{
    public int bldg_id;
    public int can_build;
    public int count;
    public int max_count;
}

/// <summary>
/// Building list reply: the player's buildings (with their plots and levels) and every kind, with
/// names and icons in the dictionaries.
/// </summary>
public class MsgBuildingList : MsgBase
{
    public List<BuildingData> building_list;
    public List<BuildingKindAtom> kinds;
}

/// <summary>
/// What building one kind needs: level, maturity, gold, materials and other buildings at a level.
/// </summary>
public class MsgBuildingRequirements : MsgBase
{
    public int max_count;
    public int lv;
    public int maturity;
    public int gold;
    public List<MaterialAtom> materials;
    public List<BuildingData> buildings;
}

/// <summary>
/// Construction reply: the new building on its plot and the owner after paying for it.
/// </summary>
public class MsgBuildingConstruct : MsgBase
{
    public BuildingData building;
    public UserBaseData owner;
}
