using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A box showing one item's name, icon and price, closed with its OK button.
/// </summary>
public class NvItemUseMessage : NvUIBase
{
    public NvUIButton mBtnOk;
    public NvUILabel mLblName;
    public NvUIImage mImgIcon;
    public NvUILabel mLblPrice;

    private NvCommonUIManager mCommonUIManager;

    public void init(NvCommonUIManager commonUIManager)
    {
        mCommonUIManager = commonUIManager;
    }

    public void Play(NvItemInfo info)
    {
        setVisible(true);
        mLblName.text = info.itemName;
        mImgIcon.spriteName = info.iconName;
        mLblPrice.setVisible(info.itemPrice > 0);
        mLblPrice.text = info.itemPrice.ToString();
        mLblNum.setVisible(info.itemMaxNum > 0);
        mLblNum.text = "X" + info.itemMaxNum;
        mLblMulti.setVisible(false);
        mBtnMultiOK.setVisible(false);
    }

    public NvUIButton mBtnMultiOK;
    public NvUILabel mLblNum;
    public NvUILabel mLblMulti;

    /// <summary>
    /// Several items at once: a line "name Xcount" each, closed with mBtnMultiOK.
    /// </summary>
    public void PlayMulti(List<NvItemInfo> infos)
    {
        setVisible(true);
        mLblName.setVisible(false);
        mImgIcon.setVisible(false);
        mLblPrice.setVisible(false);
        mLblNum.setVisible(false);
        mBtnOk.setVisible(false);
        List<string> lines = new List<string>();
        foreach (NvItemInfo info in infos)
        {
            lines.Add(info.itemName + " X" + info.itemMaxNum);
        }
        mLblMulti.text = string.Join("\n", lines.ToArray());
    }
}
