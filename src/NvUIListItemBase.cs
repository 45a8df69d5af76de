using UnityEngine;

/// <summary>
/// An item of an NvUIList: a tap selects it in its list.
/// </summary>
public class NvUIListItemBase : NvUIBase
{
    public NvUIList mList;

    private int mIndex;

    public int index
    {
        get { return mIndex; }
        set { mIndex = value; }
    }

    void OnPress(bool pressed)
    {
        if (mList != null)
        {
            mList.isPressed = pressed;
        }
    }

    void OnClick()
    {
        if (mList != null)
        {
            mList.OnItemClicked(this);
        }
    }
}
