using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The compound's result: the new technique's icon and its lines (name, school and requirement,
/// description), closed with its OK button.
/// </summary>
public class NvCraftCompoundDialog : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUIImage mImgIcon;
    public NvUILabel mLblLines;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    public void Play(string iconName, List<string> lines, int craftId)
    {
        setVisible(true);
        mImgIcon.spriteName = iconName;
        List<string> shown = lines.FindAll(delegate(string line) { return !string.IsNullOrEmpty(line); });
        mLblLines.text = string.Join("\n", shown.ToArray());
    }
}
