/// <summary>
/// A built building: which one and where, and (in a reply) its owner.
/// </summary>
public class BuildingData
{
    public int bldg_id;
    public int location;
    public UserBaseData owner;
    public int lv;
}
