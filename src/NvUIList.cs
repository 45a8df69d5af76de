/*
 * Items are instantiated from a prefab, parented under the list and placed on a grid by creation
 * order. mItems keeps that order, so an item's index equals its place in mItems until clearList
 * empties everything. A tap reaches OnItemClicked from the item's OnClick and is dropped while the
 * list is disabled, but selectItem called directly ignores that flag. Each selection moves the
 * previous pick into mLastSelectedItem before the event is raised.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list or grid of items made from a prefab: a tap on an item, or selectItem, selects it and
/// raises eventOnItemSelected with the item as context (lastSelectedItem is then the one selected
/// before). setEnable(false) makes the items untappable.
/// </summary>
public class NvUIList : NvUIBase
{
    public event OnElementTriggered eventOnItemSelected;

    public float mCellWidth = 80f;
    public float mCellHeight = 80f;
    public bool isPressed = false;

    private List<NvUIListItemBase> mItems = new List<NvUIListItemBase>();
    private int mColumns = 1;
    private bool mEnable = true;
    private NvUIListItemBase mSelectedItem = null;
    private NvUIListItemBase mLastSelectedItem = null;
    private Vector3 mStartPosition;

    protected override void AwakeImpl()
    {
        // Captured once at Awake so that resetListPosition can undo later moves of the list's
        // transform.
        mStartPosition = transform.localPosition;
    }

    public int columns
    {
        get { return mColumns; }
        // Zero or a negative value becomes 1, so the modulo and division in createItem and in
        // subclass layout never divide by zero.
        set { mColumns = value > 0 ? value : 1; }
    }

    public int ItemCount
    {
        get { return mItems.Count; }
    }

    public NvUIListItemBase[] ItemList
    {
        get { return mItems.ToArray(); }
    }

    public NvUIListItemBase selectedItem
    {
        get { return mSelectedItem; }
    }

    public NvUIListItemBase lastSelectedItem
    {
        get { return mLastSelectedItem; }
    }

    public int selectedItemIdx
    {
        // This is -1 when nothing is selected, including after clearList.
        get { return mItems.IndexOf(mSelectedItem); }
    }

    public NvUIListItemBase createItem(GameObject prefab)
    {
        int i = mItems.Count;
        GameObject obj = Utility.Instantiate(prefab) as GameObject;
        obj.name = prefab.name + i;
        obj.transform.parent = transform;
        // Cells fill left to right, then downward. With 3 columns and 80-unit cells, item 4 sits
        // at column 4 % 3 = 1, row 4 / 3 = 1, which is (80, -80, 0). Changing columns later does
        // not move items already created.
        obj.transform.localPosition = new Vector3((i % mColumns) * mCellWidth, -(i / mColumns) * mCellHeight, 0f);
        NvUIListItemBase item = obj.GetComponent<NvUIListItemBase>();
        item.mList = this;
        item.index = i;
        mItems.Add(item);
        if (obj.collider != null)
        {
            // A new item takes the current enable state, so a list disabled before it is filled
            // stays untappable.
            obj.collider.enabled = mEnable;
        }
        return item;
    }

    public void selectItem(int i)
    {
        // Out-of-range indices are ignored without touching the selection. These include the -1
        // that OnItemClicked passes for an item not in this list.
        if (i < 0 || i >= mItems.Count)
        {
            return;
        }
        mLastSelectedItem = mSelectedItem;
        mSelectedItem = mItems[i];
        if (eventOnItemSelected != null)
        {
            eventOnItemSelected(this, mSelectedItem);
        }
    }

    public void OnItemClicked(NvUIListItemBase item)
    {
        if (mEnable)
        {
            selectItem(mItems.IndexOf(item));
        }
    }

    public void clearList()
    {
        foreach (NvUIListItemBase item in mItems)
        {
            Destroy(item.gameObject);
        }
        mItems.Clear();
        mSelectedItem = null;
        mLastSelectedItem = null;
    }

    public void resetListPosition()
    {
        transform.localPosition = mStartPosition;
    }

    public void setEnable(bool enable)
    {
        mEnable = enable;
        foreach (NvUIListItemBase item in mItems)
        {
            if (item.collider != null)
            {
                item.collider.enabled = enable;
            }
        }
    }

    public void DraggableCameraEnable(bool enable)
    {
        UIDraggablePanel panel = GetComponent<UIDraggablePanel>();
        if (panel != null)
        {
            panel.enabled = enable;
        }
    }

    public void ToggleDraggableCamera(bool enable)
    {
        DraggableCameraEnable(enable);
    }
}
