/// <summary>
/// A cell that holds one technique: its icon, level and the MP it costs; a tap raises
/// eventOnSelected with the cell as sender.
/// </summary>
public class NvCraftSlotBase : NvUIBase
{
    public event OnElementTriggered eventOnSelected;

    public NvUIImage ImgItemIcon;
    public NvUIImage mHighLightBox;
    public NvUILabel mLblLevel;
    public NvUILabel mLblMp;

    public int mCharaSchool;
    public int mCharaLv;
    public int mCharaMP;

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

    public void Show(NvPlayerData.NvCraftAttrData data)
    {
        mCraftData = data;
        ImgItemIcon.setVisible(data != null);
        mLblLevel.setVisible(data != null);
        if (data != null)
        {
            ImgItemIcon.spriteName = data.iconName;
            mLblLevel.text = "+" + data.craft_lv;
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
        mHighLightBox.setVisible(show);
    }

    /// <summary>
    /// Shows the MP the technique costs out of the character's MP, or hides it.
    /// </summary>
    public void setMpValue(bool show)
    {
        mLblMp.setVisible(show);
        if (show && mCraftData != null)
        {
            mLblMp.text = "MP " + mCraftData.mp + "/" + mCharaMP;
        }
    }

    void OnClick()
    {
        if (eventOnSelected != null)
        {
            eventOnSelected(this, null);
        }
    }
}
