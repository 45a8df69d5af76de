/// <summary>
/// What an item box shows of one item.
/// </summary>
public class NvItemInfo
{
    public string itemName;
    public string iconName;
    public int itemPrice;
    public int itemMaxNum;
    public UnityEngine.Vector3 iconScale;
    public string coinName;
    public int itemId = -1;
}
