using System.Collections.Generic;

/// <summary>
/// The description panel of the selected gear: name, level, requirement, the base and the
/// element stats (against the worn gear of its type, or against the next level while
/// strengthening) and the sale price.
/// </summary>
public class NvEquipDescription : NvUIBase
{
    private static readonly string[] BaseNames = { "HP", "STR", "WIZ", "DEF", "DEX", "RES" };
    private static readonly string[] WXNames = { "FIRE", "WATER", "AIR", "EARTH", "THUNDER" };

    public NvUILabel mLblName;
    public NvUILabel mLblLevel;
    public NvUILabel mLblRequire;
    public NvUILabel mLblBaseAttr;
    public NvUILabel mLblWXAttr;
    public NvUILabel mLblPrice;

    /// <summary>
    /// The stat lines of the gear shown, also handed to the strengthen dialog.
    /// </summary>
    public string _equipBaseAttr = string.Empty;
    public string _equipWXAttr = string.Empty;

    private NvPlayerData.NvEquipAttrData mShown;
    private string mName = string.Empty;

    public void EquipDataVisible(bool visible)
    {
        setVisible(visible);
    }

    public void ClearEquipDisplay()
    {
        mShown = null;
        mName = string.Empty;
        _equipBaseAttr = string.Empty;
        _equipWXAttr = string.Empty;
        foreach (NvUILabel label in new NvUILabel[] { mLblName, mLblLevel, mLblRequire, mLblBaseAttr, mLblWXAttr, mLblPrice })
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// onField, when given, is the worn gear of the same type: each stat shows the difference.
    /// </summary>
    public void SetEquipDataDisplay(NvLocalizationManager loc, NvPlayerData.NvEquipAttrData data, Dictionary<string, DictItem> equipDict, NvPlayerData.NvEquipAttrData onField = null)
    {
        mShown = data;
        DictItem item;
        mName = equipDict != null && equipDict.TryGetValue(string.Empty + data.equip_id, out item) ? item.name : string.Empty;
        _equipBaseAttr = StatLine(BaseNames, BaseStats(data), onField != null ? BaseStats(onField) : null, false);
        _equipWXAttr = StatLine(WXNames, WXStats(data), onField != null ? WXStats(onField) : null, false);
    }

    /// <summary>
    /// Each stat as it is now and as the next level makes it.
    /// </summary>
    public void SetEquipStrengthenDisplayData(NvLocalizationManager loc, NvPlayerData.NvEquipAttrData cur, NvPlayerData.NvEquipAttrData next)
    {
        _equipBaseAttr = StatLine(BaseNames, BaseStats(cur), BaseStats(next), true);
        _equipWXAttr = StatLine(WXNames, WXStats(cur), WXStats(next), true);
    }

    /// <summary>
    /// Writes the panel; the requirement is red when the character does not meet it.
    /// </summary>
    public void DisplayEquipData(NvLocalizationManager loc, int charaLv, int school)
    {
        if (mShown == null)
        {
            return;
        }
        bool ok = mShown.req_lv <= charaLv && (mShown.req_school == 0 || mShown.req_school == school);
        mLblName.text = mName;
        mLblLevel.text = "+" + mShown.equip_lv;
        mLblRequire.text = (ok ? "[000000]" : "[ff0000]") + "Lv " + mShown.req_lv;
        mLblBaseAttr.text = _equipBaseAttr;
        mLblWXAttr.text = _equipWXAttr;
        mLblPrice.text = loc.GetValue("GetCoin") + loc.GetValue("Colon") + mShown.sell_price;
    }

    private static int[] BaseStats(NvPlayerData.NvEquipAttrData d)
    {
        return new int[] { d.hp, d.str, d.wiz, d.def, d.dex, d.res };
    }

    private static int[] WXStats(NvPlayerData.NvEquipAttrData d)
    {
        return new int[] { d.fire, d.water, d.air, d.earth, d.thunder };
    }

    /// <summary>
    /// "STR 20 (+5)" against other, or "STR 20 > 22" when toNext; stats that are 0 on both sides
    /// are left out.
    /// </summary>
    private static string StatLine(string[] names, int[] values, int[] other, bool toNext)
    {
        List<string> parts = new List<string>();
        for (int i = 0; i < names.Length; i++)
        {
            int o = other != null ? other[i] : 0;
            if (values[i] == 0 && o == 0)
            {
                continue;
            }
            string part = names[i] + " " + values[i];
            if (toNext)
            {
                part += " > " + o;
            }
            else if (other != null)
            {
                part += " (" + (values[i] - o >= 0 ? "+" : string.Empty) + (values[i] - o) + ")";
            }
            parts.Add(part);
        }
        return string.Join("  ", parts.ToArray());
    }
}
