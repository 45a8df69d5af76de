using UnityEngine;

/// <summary>
/// A cell that holds one piece of gear: a tap selects it, a drag carries its gear onto another
/// cell. The events give the cell as sender; a drop gives the receiving cell as sender and the
/// dragged one as context, and a drag that ends nowhere raises eventOnDrop with no context.
/// </summary>
public class NvEquipSlotBase : NvUIBase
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

    private static NvEquipSlotBase sDragging;
    private static bool sDropped;

    private NvPlayerData.NvEquipAttrData mEquipData;
    private bool mLocked;

    public NvPlayerData.NvEquipAttrData mData
    {
        get { return mEquipData; }
        set { mEquipData = value; }
    }

    public bool HasData
    {
        get { return mEquipData != null; }
    }

    public void Show(NvPlayerData.NvEquipAttrData data)
    {
        mEquipData = data;
        Show();
    }

    /// <summary>
    /// Draws the gear the cell holds, or the empty cell.
    /// </summary>
    public virtual void Show()
    {
        if (ImgItemIcon != null)
        {
            ImgItemIcon.setVisible(mEquipData != null);
            if (mEquipData != null)
            {
                ImgItemIcon.spriteName = mEquipData.iconName;
            }
        }
        if (mLblLevel != null)
        {
            mLblLevel.setVisible(mEquipData != null);
            if (mEquipData != null)
            {
                mLblLevel.text = "+" + mEquipData.equip_lv;
            }
        }
    }

    public void Hide()
    {
        mEquipData = null;
        Show();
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
    /// The strengthened gear, keeping the icon the old one had.
    /// </summary>
    public NvPlayerData.NvEquipAttrData SetSlotBaseData(NvPlayerData.NvEquipAttrData old, NvPlayerData.NvEquipAttrData upd)
    {
        NvPlayerData.NvEquipAttrData data = upd.Clone();
        if (string.IsNullOrEmpty(data.iconName) && old != null)
        {
            data.iconName = old.iconName;
        }
        Show(data);
        return data;
    }

    public void Exchange(NvEquipSlotBase other)
    {
        NvPlayerData.NvEquipAttrData mine = mEquipData;
        Show(other.mData);
        other.Show(mine);
    }

    /// <summary>
    /// Whether the character of the cells may wear this gear.
    /// </summary>
    protected bool CanWear(NvPlayerData.NvEquipAttrData data)
    {
        return data.req_lv <= mCharaLv && (data.req_school == 0 || data.req_school == mCharaSchool);
    }

    /// <summary>
    /// Whether gear dragged from source may land here.
    /// </summary>
    protected virtual bool CanAccept(NvEquipSlotBase source)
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
        if (sDragging != null || mLocked || mEquipData == null)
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
        NvEquipSlotBase source = sDragging;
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
