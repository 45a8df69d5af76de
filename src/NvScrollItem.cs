using UnityEngine;

/// <summary>
/// A bag slot: an item's icon and count, a selection frame, and the item's data (null when the slot
/// is empty).
/// </summary>
public class NvScrollItem : NvUIListItemBase
{
    public NvUIImage mItemIcon;
    public NvUIImage mItemSelect;
    public NvUILabel mItemNumber;
    public int mItemId = -1;

    private object mItemData = null;

    public object itemData
    {
        get { return mItemData; }
        set { mItemData = value; }
    }

    public void SetItemSlot(UIAtlas atlas, string iconName, int count, Vector3 iconScale, int itemId)
    {
        mItemId = itemId;
        if (atlas != null)
        {
            mItemIcon.GetComponent<UISprite>().atlas = atlas;
        }
        mItemIcon.spriteName = iconName;
        mItemIcon.transform.localScale = iconScale;
        mItemIcon.setVisible(true);
        SetItemNumber(count);
    }

    public void SetItemNumber(int count)
    {
        mItemNumber.text = count.ToString();
        mItemNumber.setVisible(true);
    }

    public void ClearItemSlot()
    {
        mItemData = null;
        mItemId = -1;
        mItemIcon.setVisible(false);
        mItemNumber.setVisible(false);
        mItemSelect.setVisible(false);
    }
}
