using UnityEngine;

/// <summary>
/// A slot showing one character or pet (its portrait and name), with a highlight box; a tap
/// raises eventOnSelected.
/// </summary>
public class NvCharaSlot : MonoBehaviour
{
    public event OnElementTriggered eventOnSelected;

    public UISprite mPortrait;
    public UILabel mName;
    public GameObject mHighlightenBox;
    public NvFormingProxy.FormingCharacter mChara;

    public bool SlotAvailable { get; set; }

    public bool HasChara
    {
        get { return mChara != null; }
    }

    public void Show(NvFormingProxy.FormingCharacter chara)
    {
        mChara = chara;
        if (mPortrait != null)
            mPortrait.spriteName = chara != null ? chara.protraitName : string.Empty;
        if (mName != null)
            mName.text = chara != null ? chara.name : string.Empty;
    }

    public void ShowHighlightenBox(bool show)
    {
        if (mHighlightenBox != null)
            mHighlightenBox.active = show;
    }

    void OnClick()
    {
        if (eventOnSelected != null)
            eventOnSelected(this, mChara);
    }
}
