using UnityEngine;

/// <summary>
/// A material cell of a recipe: its icon, have/need count and name, a selection frame and a lock
/// for the cells the recipe doesn't use. A tap tells the screen in dlgControllr
/// (OnDisplayItemSelected with this cell).
/// </summary>
public class NvUIMaterialItem : NvUIBase
{
    public GameObject dlgControllr;
    public int index;
    public NvUIImage mMaterialImg;
    public NvUILabel mMaterialNum;
    public NvUILabel mMaterialName;
    public NvUIImage mSelectFrame;
    public NvUIImage mLockImg;

    private bool mIsLock = false;
    private bool mIsEmpty = true;

    public bool isLock
    {
        get { return mIsLock; }
    }

    public bool isEmpty
    {
        get { return mIsEmpty; }
    }

    /// <summary>
    /// Shows the material; amountText is the have/need text. number is the caller's own value
    /// (-1, an id or a price) and is not drawn.
    /// </summary>
    public void SetMaterialItem(string spriteName, Vector3 scale, string amountText, string name, int number)
    {
        mIsLock = false;
        mIsEmpty = false;
        mMaterialImg.spriteName = spriteName;
        mMaterialImg.transform.localScale = scale;
        mMaterialImg.setVisible(true);
        mMaterialNum.text = amountText;
        mMaterialNum.setVisible(true);
        mMaterialName.text = name;
        mMaterialName.setVisible(true);
        mLockImg.setVisible(false);
    }

    public void SelectItem(bool select)
    {
        mSelectFrame.setVisible(select);
    }

    /// <summary>
    /// An empty cell: nothing shown, nothing to select.
    /// </summary>
    public void ClearItem()
    {
        mIsEmpty = true;
        mMaterialImg.setVisible(false);
        mMaterialNum.setVisible(false);
        mMaterialName.setVisible(false);
        mSelectFrame.setVisible(false);
    }

    /// <summary>
    /// A cell the recipe doesn't use: emptied and locked.
    /// </summary>
    public void LockItem()
    {
        ClearItem();
        mIsLock = true;
        mLockImg.setVisible(true);
    }

    void OnClick()
    {
        if (dlgControllr != null)
        {
            dlgControllr.SendMessage("OnDisplayItemSelected", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
