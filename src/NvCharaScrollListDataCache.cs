using System.Collections.Generic;

/// <summary>
/// A copy of the last scroll list, kept between openings of the scroll screens.
/// </summary>
public class NvCharaScrollListDataCache
{
    public List<NvPlayerData.NvScrollAttrData> mCharaEquipScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public List<NvPlayerData.NvScrollAttrData> mCharaCraftScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public List<NvPlayerData.NvScrollAttrData> mCharaFuseScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public Dictionary<string, DictItem> mScrollDict = new Dictionary<string, DictItem>();
    public Dictionary<string, Dictionary<string, CommonRes>> mScrollRes = new Dictionary<string, Dictionary<string, CommonRes>>();
}
