/// <summary>
/// A cell of a store grid: locked until the player has bought it, then empty or holding an item.
/// </summary>
public class NvUIStoreListItemBase : NvUIListItemBase
{
    public enum ITEM_STATUS
    {
        LOCKED,
        EMPTY,
        FILLED,
    }

    public NvUIImage mLockIcon;

    private ITEM_STATUS mStatus = ITEM_STATUS.LOCKED;

    public ITEM_STATUS status
    {
        get { return mStatus; }
        set
        {
            mStatus = value;
            if (mLockIcon != null)
            {
                mLockIcon.setVisible(value == ITEM_STATUS.LOCKED);
            }
        }
    }
}
