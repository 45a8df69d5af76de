/// <summary>
/// One stat line of a piece of gear: its name and its value.
/// </summary>
public class NvEquipmentAttrItem
{
    public string curname;
    public string curvalue;
}
