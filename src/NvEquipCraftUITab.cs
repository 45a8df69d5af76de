/// <summary>
/// The character lists the equipment and technique tabs last loaded, shared with the screens that
/// count gear and techniques.
/// </summary>
public class NvEquipCraftUITab
{
    public static NvCharaListDataCache mEquipListDataCache = new NvCharaListDataCache();
    public static NvCharaListDataCache mCraftListDataCache = new NvCharaListDataCache();
}
