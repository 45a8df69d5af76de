using UnityEngine;

/// <summary>
/// A formation cell holding one character or pet (mChara, null when empty): its portrait, name and
/// level, and a highlight for the selected cell.
/// </summary>
public class NvCharaSlotBase : NvUIBase
{
    public NvUIImage mImgHead;
    public NvUILabel mLblName;
    public NvUILabel mLblLevel;
    public NvUIImage mHighLight;

    public NvFormingProxy.FormingCharacter mChara;

    public void SetChara(NvFormingProxy.FormingCharacter chara)
    {
        mChara = chara;
        mImgHead.spriteName = chara != null ? chara.protraitName : string.Empty;
        mLblName.text = chara != null ? chara.name : string.Empty;
        mLblLevel.text = chara != null ? "Lv." + chara.characterLv : string.Empty;
    }

    public void ShowHighLight(bool show)
    {
        mHighLight.setVisible(show);
    }
}
