using System.Collections.Generic;

/// <summary>
/// A copy of the last character list, kept between openings of the equip and technique tabs.
/// </summary>
public class NvCharaListDataCache
{
    public List<NvPlayerData.NvCharaAttrData> mCharaList = new List<NvPlayerData.NvCharaAttrData>();
    public Dictionary<string, DictItem> mCharaDict = new Dictionary<string, DictItem>();
    public Dictionary<string, Dictionary<string, CommonRes>> mCharaRes = new Dictionary<string, Dictionary<string, CommonRes>>();
    public NvPlayerData.NvEquipAttrData[] mEquipInBag = new NvPlayerData.NvEquipAttrData[30];
    public NvPlayerData.NvCraftAttrData[] mCraftInBag = new NvPlayerData.NvCraftAttrData[30];
    public Dictionary<string, int> mEquipCollection = new Dictionary<string, int>();
    public Dictionary<string, int> mCraftCollection = new Dictionary<string, int>();
}
