using UnityEngine;

/// <summary>
/// A cell that holds one technique: a tap selects it, a drag carries its technique onto another
/// cell. The events give the cell as sender; a drop gives the receiving cell as sender and the
/// dragged one as context, and a drag that ends nowhere raises eventOnDrop with no context.
/// </summary>
public class NvCraftSlotBase : NvUIBase
{
    public event OnElementTriggered eventOnBeginDrag;
    public event OnElementTriggered eventOnSelected;
    public event OnElementTriggered eventOnDrop;
    public event OnElementTriggered eventOnDropExchange;

    public NvUIImage ImgItemIcon;
    public NvUIImage mHighLightBox;
    public NvUIImage mRank;
    public NvUILabel mLblLevel;

    public int mCharaSchool;
    public int mCharaLv;

    private static NvCraftSlotBase sDragging;
    private static bool sDropped;

    private NvPlayerData.NvCraftAttrData mCraftData;
    private bool mLocked;

    public NvPlayerData.NvCraftAttrData mData
    {
        get { return mCraftData; }
        set { mCraftData = value; }
    }

    public bool HasData
    {
        get { return mCraftData != null; }
    }

    public virtual void Show(NvPlayerData.NvCraftAttrData data)
    {
        mCraftData = data;
        if (ImgItemIcon != null)
        {
            ImgItemIcon.setVisible(data != null);
            if (data != null)
            {
                ImgItemIcon.spriteName = data.iconName;
            }
        }
        if (mLblLevel != null)
        {
            mLblLevel.setVisible(data != null);
            if (data != null)
            {
                mLblLevel.text = "+" + data.craft_lv;
            }
        }
        ShowRank(data);
    }

    public void Hide()
    {
        Show(null);
    }

    /// <summary>
    /// Clears the cell on screen; its data stays until it is set.
    /// </summary>
    public void RemoveDisplay()
    {
        NvPlayerData.NvCraftAttrData data = mCraftData;
        Show(null);
        mCraftData = data;
    }

    public void ShowRank(NvPlayerData.NvCraftAttrData data)
    {
        if (mRank != null)
        {
            mRank.setVisible(data != null);
            if (data != null)
            {
                mRank.spriteName = "rank_" + data.rank;
            }
        }
    }

    public void Lock(bool locked)
    {
        mLocked = locked;
    }

    public void ShowHighLightBox(bool show)
    {
        if (mHighLightBox != null)
        {
            mHighLightBox.setVisible(show);
        }
    }

    /// <summary>
    /// The strengthened technique, keeping the icon the old one had.
    /// </summary>
    public NvPlayerData.NvCraftAttrData SetSlotBaseData(NvPlayerData.NvCraftAttrData old, NvPlayerData.NvCraftAttrData fresh)
    {
        NvPlayerData.NvCraftAttrData data = fresh.Clone();
        if (string.IsNullOrEmpty(data.iconName) && old != null)
        {
            data.iconName = old.iconName;
        }
        Show(data);
        return data;
    }

    public void Exchange(NvCraftSlotBase other)
    {
        NvPlayerData.NvCraftAttrData mine = mCraftData;
        Show(other.mData);
        other.Show(mine);
    }

    /// <summary>
    /// Whether the character of the cells may learn this technique.
    /// </summary>
    protected bool CanLearn(NvPlayerData.NvCraftAttrData data)
    {
        return data.req_lv <= mCharaLv && (data.req_school == 0 || data.req_school == mCharaSchool);
    }

    /// <summary>
    /// Whether a technique dragged from source may land here.
    /// </summary>
    protected virtual bool CanAccept(NvCraftSlotBase source)
    {
        return false;
    }

    void OnClick()
    {
        if (eventOnSelected != null)
        {
            eventOnSelected(this, null);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (sDragging != null || mLocked || mCraftData == null)
        {
            return;
        }
        sDragging = this;
        sDropped = false;
        NvCursorManager.getInstance().IsDragging = true;
        if (eventOnBeginDrag != null)
        {
            eventOnBeginDrag(this, null);
        }
    }

    void OnDrop(GameObject go)
    {
        NvCraftSlotBase source = sDragging;
        if (source == null || source == this || source.gameObject != go || mLocked || !CanAccept(source))
        {
            return;
        }
        sDropped = true;
        NvCursorManager.getInstance().IsDragging = false;
        if (eventOnDropExchange != null)
        {
            eventOnDropExchange(this, source);
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed || sDragging != this)
        {
            return;
        }
        sDragging = null;
        NvCursorManager.getInstance().IsDragging = false;
        if (!sDropped && eventOnDrop != null)
        {
            eventOnDrop(this, null);
        }
    }
}
