using UnityEngine;

/// <summary>
/// A grid of bag cells: emptyItem is how many cells are open to the player, and cells are found by
/// their bag index, not their place on screen.
/// </summary>
public class NvUIStoreList : NvUIList
{
    public GameObject ListView;

    private int mEmptyItem;

    public int emptyItem
    {
        get { return mEmptyItem; }
        set { mEmptyItem = value; }
    }

    public NvUIListItemBase createSlotItem(GameObject prefab)
    {
        NvUIListItemBase item = createItem(prefab);
        NvUIStoreListItemBase cell = item.GetComponent<NvUIStoreListItemBase>();
        if (cell != null)
        {
            cell.status = NvUIStoreListItemBase.ITEM_STATUS.LOCKED;
        }
        return item;
    }

    public NvUIListItemBase FindItem(int index)
    {
        foreach (NvUIListItemBase item in ItemList)
        {
            if (item.index == index)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// A locked grid takes no drags or taps.
    /// </summary>
    public void LockStatus(bool locked)
    {
        setEnable(!locked);
    }

    /// <summary>
    /// Lays the cells out again by bag index, row by row.
    /// </summary>
    public void repositionNow()
    {
        foreach (NvUIListItemBase item in ItemList)
        {
            item.transform.localPosition = new Vector3((item.index % columns) * mCellWidth, -(item.index / columns) * mCellHeight, item.transform.localPosition.z);
        }
    }
}
