using System.Collections.Generic;

/// <summary>
/// The description panel of the selected technique: name, level, requirement, MP and stats.
/// </summary>
public class NvNinjutsuDescription : NvUIBase
{
    private static readonly string[] StatNames = { "HP", "STR", "WIZ", "DEF", "DEX", "RES", "FIRE", "WATER", "AIR", "EARTH", "THUNDER" };

    public NvUILabel mLblName;
    public NvUILabel mLblLevel;
    public NvUILabel mLblRequire;
    public NvUILabel mLblAttr;

    private NvPlayerData.NvCraftAttrData mShown;
    private string mName = string.Empty;

    public void CraftDataVisible(bool visible)
    {
        setVisible(visible);
    }

    public void ClearCraftDisplay()
    {
        mShown = null;
        mName = string.Empty;
        foreach (NvUILabel label in new NvUILabel[] { mLblName, mLblLevel, mLblRequire, mLblAttr })
        {
            label.text = string.Empty;
        }
    }

    public void SetCraftDataDisplay(NvPlayerData.NvCraftAttrData data, Dictionary<string, DictItem> craftDict)
    {
        mShown = data;
        DictItem item;
        mName = craftDict != null && craftDict.TryGetValue(string.Empty + data.craft_id, out item) ? item.name : string.Empty;
    }

    /// <summary>
    /// Writes the panel; the requirement is red when the character does not meet it.
    /// </summary>
    public void DisplayCraftData(NvLocalizationManager loc, int charaLv, int school)
    {
        if (mShown == null)
        {
            return;
        }
        bool ok = mShown.req_lv <= charaLv && (mShown.req_school == 0 || mShown.req_school == school);
        mLblName.text = mName;
        mLblLevel.text = "+" + mShown.craft_lv;
        mLblRequire.text = (ok ? "[000000]" : "[ff0000]") + "Lv " + mShown.req_lv;
        int[] values = { mShown.hp, mShown.str, mShown.wiz, mShown.def, mShown.dex, mShown.res, mShown.fire, mShown.water, mShown.air, mShown.earth, mShown.thunder };
        List<string> parts = new List<string>();
        parts.Add("MP " + mShown.mp);
        for (int i = 0; i < StatNames.Length; i++)
        {
            if (values[i] != 0)
            {
                parts.Add(StatNames[i] + " " + values[i]);
            }
        }
        mLblAttr.text = string.Join("  ", parts.ToArray());
    }
}
