/*
 * Shows the selected technique's details in its labels. SetCraftDataDisplay must come first to
 * store the data and find its dictionary entry by craft id; DisplayCraftData then writes the text.
 * ClearCraftDisplay empties the labels and forgets the stored data.
 */
using System.Collections.Generic;

/// <summary>
/// The description panel of the selected technique: name, text, level, MP, requirement and sale
/// price.
/// </summary>
public class NvNinjutsuDescription : NvUIBase
{
    public NvUILabel mLblName;
    public NvUILabel mLblDesc;
    public NvUILabel mLblLevel;
    public NvUILabel mLblMp;
    public NvUILabel mLblRequire;
    public NvUILabel mLblPrice;

    /// <summary>
    /// Set by SetCraftDataDisplay and read by DisplayCraftData; while it is null, DisplayCraftData
    /// writes nothing.
    /// </summary>
    private NvPlayerData.NvCraftAttrData mShown;
    private DictItem mDict;

    public void CraftDataVisible(bool visible)
    {
        setVisible(visible);
    }

    public void ClearCraftDisplay()
    {
        mShown = null;
        mDict = null;
        foreach (NvUILabel label in new NvUILabel[] { mLblName, mLblDesc, mLblLevel, mLblMp, mLblRequire, mLblPrice })
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
        }
    }

    public void SetCraftDataDisplay(NvPlayerData.NvCraftAttrData data, Dictionary<string, DictItem> craftDict)
    {
        mShown = data;
        // The dictionary key is craft_id as a string; a missing dictionary or entry gives an empty
        // DictItem, so the name and description show its defaults.
        if (craftDict == null || !craftDict.TryGetValue(string.Empty + data.craft_id, out mDict))
        {
            mDict = new DictItem();
        }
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
        // A req_school of 0 accepts any school. Example: req_lv 10 with charaLv 8 fails, so the
        // requirement is written in red.
        bool ok = mShown.req_lv <= charaLv && (mShown.req_school == 0 || mShown.req_school == school);
        mLblName.text = mDict.name;
        mLblDesc.text = mDict.description;
        mLblLevel.text = "+" + mShown.craft_lv;
        mLblMp.text = "MP " + mShown.mp;
        // The leading bracket code sets the label color: black when the requirement is met, red
        // otherwise.
        mLblRequire.text = (ok ? "[000000]" : "[ff0000]") + "Lv " + mShown.req_lv;
        // The sale line is the localized "GetCoin" and "Colon" texts followed by the price.
        mLblPrice.text = loc.GetValue("GetCoin") + loc.GetValue("Colon") + mShown.sell_price;
    }
}
