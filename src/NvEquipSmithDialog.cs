/*
 * Shows a forge result in one dialog: init stores the common UI manager and puts the dialog at its
 * parent's origin at scale one, then Play makes it visible and fills its icon, school image and
 * labels from the given values.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The forge's result: the new gear's icon, school, level, its name and requirement lines, and its
/// base and element stats, closed with its OK button.
/// </summary>
public class NvEquipSmithDialog : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUIImage mImgIcon;
    public NvUIImage mImgSchool;
    public NvUILabel mLblLevel;
    public NvUILabel mLblLines;
    public NvUILabel mLblBaseAttr;
    public NvUILabel mLblElementAttr;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public void Play(string iconName, string schoolIcon, int equipLv, List<string> lines, List<NvEquipmentAttrItem> baseAttrs, List<NvEquipmentAttrItem> elementAttrs)
    {
        setVisible(true);
        mImgIcon.spriteName = iconName;
        mImgSchool.spriteName = schoolIcon;
        // The level gets a plus sign in front, so 5 reads "+5".
        mLblLevel.text = "+" + equipLv;
        mLblLines.text = string.Join("\n", lines.ToArray());
        mLblBaseAttr.text = AttrText(baseAttrs);
        mLblElementAttr.text = AttrText(elementAttrs);
    }

    private static string AttrText(List<NvEquipmentAttrItem> attrs)
    {
        List<string> lines = new List<string>();
        foreach (NvEquipmentAttrItem attr in attrs)
        {
            // Name and value are joined with nothing between them, one stat per line; an empty
            // list leaves the label empty.
            lines.Add(attr.curname + attr.curvalue);
        }
        return string.Join("\n", lines.ToArray());
    }
}
