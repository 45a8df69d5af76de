/*
 * Holds the icons of one building list entry and sets the building icon's sprite by name.
 */
using UnityEngine;

public class NvBuildingItem : NvUIListItemBase
{
    public NvUIImage mAlreadyBuiltIcon;
    public NvUIImage mBuildingIcon;
    public NvUIImage mHightlighten;
    public int mBuildingId;

    private string mSpriteName = string.Empty;

    //------------------------------------------------------------------------
    public void SetSprite(string spriteName)
    {
        // The name is stored first and then applied; a null name is stored but leaves the icon's
        // current sprite unchanged.
        mSpriteName = spriteName;
        Apply();
    }

    //------------------------------------------------------------------------
    private void Apply()
    {
        if (mSpriteName != null)
        {
            mBuildingIcon.spriteName = mSpriteName;
        }
    }
}
