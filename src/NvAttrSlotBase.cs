using UnityEngine;

/// <summary>
/// A cell that holds one piece of gear or one technique (TData): a tap selects it, a drag carries
/// what it holds onto another cell. The events give the cell as sender; a drop gives the receiving
/// cell as sender and the dragged one as context, and a drag that ends nowhere raises eventOnDrop
/// with no context. Gear cells and technique cells drag apart.
/// </summary>
public abstract class NvAttrSlotBase<TData> : NvUIBase where TData : class
{
    public event OnElementTriggered eventOnBeginDrag;
    public event OnElementTriggered eventOnSelected;
    public event OnElementTriggered eventOnDrop;
    public event OnElementTriggered eventOnDropExchange;

    public NvUIImage ImgItemIcon;
    public NvUIImage mHighLightBox;
    public NvUILabel mLblLevel;

    public int mCharaSchool;
    public int mCharaLv;

    private static NvAttrSlotBase<TData> sDragging;
    private static bool sDropped;

    private TData mAttrData;
    private bool mLocked;

    public TData mData
    {
        get { return mAttrData; }
        set { mAttrData = value; }
    }

    public bool HasData
    {
        get { return mAttrData != null; }
    }

    public abstract void Show(TData data);

    /// <summary>
    /// Draws the icon and the level of what the cell holds, or hides them when it is empty.
    /// </summary>
    protected void ShowItem(string iconName, int level)
    {
        if (ImgItemIcon != null)
        {
            ImgItemIcon.setVisible(mAttrData != null);
            if (mAttrData != null)
            {
                ImgItemIcon.spriteName = iconName;
            }
        }
        if (mLblLevel != null)
        {
            mLblLevel.setVisible(mAttrData != null);
            if (mAttrData != null)
            {
                mLblLevel.text = "+" + level;
            }
        }
    }

    public void Hide()
    {
        Show(null);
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

    public void Exchange(NvAttrSlotBase<TData> other)
    {
        TData mine = mAttrData;
        Show(other.mData);
        other.Show(mine);
    }

    /// <summary>
    /// Whether what is dragged from source may land here.
    /// </summary>
    protected virtual bool CanAccept(NvAttrSlotBase<TData> source)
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
        if (sDragging != null || mLocked || mAttrData == null)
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
        NvAttrSlotBase<TData> source = sDragging;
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
