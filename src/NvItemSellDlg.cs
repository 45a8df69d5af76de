/*
 * Shows a confirmation popup for selling one stacked item: Play fills the title, icon, unit price
 * and currency label from an NvItemInfo, and stores the stack size and price. The owning page
 * reads those stored values to clamp the sell count and compute the total. Visibility is pushed
 * down to every child widget.
 */
using UnityEngine;

public class NvItemSellDlg: NvUIBase {

    public NvUILabel mLblTitle;

    public NvUIImage mImgIcon;

    public NvUILabel mLblCoinName;

    public NvUILabel mLblCoinNum;

    public NvUILabel mLblItemNum;

    public int mItemMaxNum = 0;

    public int mItemPrice;

    public int mItemNum = 1;

    public NvUIButton mBtnOk;

    public NvUIButton mBtnCancel;

    public NvUIButton mBtnPlus;

    public NvUIButton mBtnDecrease;

    public NvUIButton mBtnMin;

    public NvUIButton mBtnMax;

    public UIAnchor mMainAr;

    public UIAnchor mBtnAr;

    public void init(NvCommonUIManager mgr)
    {
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = Vector3.one;
        mMainAr.uiCamera = mgr.SystemUICamera;
        mBtnAr.uiCamera = mgr.SystemUICamera;
    }

    /// <summary>
    /// A null info leaves the dialog in its current state. Otherwise the count resets to 1, so the
    /// coin label first shows the price of a single item.
    /// </summary>
    public void Play(NvItemInfo info)
    {
        if(null != info) {
            setVisible(true);
            mItemNum = 1;
            mLblTitle.text = info.itemName;
            mImgIcon.spriteName = info.iconName;
            mImgIcon.transform.localScale = info.iconScale;
            mLblItemNum.text = "" + mItemNum;
            mItemMaxNum = info.itemMaxNum;
            mItemPrice = info.itemPrice;
            mLblCoinNum.text = "" + info.itemPrice;
            this.mLblCoinName.text = info.coinName;
        }
    }

    /// <summary>
    /// A child with its own NvUIBase gets setVisible and the method returns true. Otherwise the
    /// child's collider and active flag are toggled directly so hidden parts cannot take clicks,
    /// and it returns false.
    /// </summary>
    bool setVisibleCallback(Transform tr,object args) {
        bool isVisible = (bool)args;
        NvUIBase widget = tr.GetComponent<NvUIBase>();
        if(null != widget) {
            widget.setVisible(isVisible);
            return true;
        }
        if(null != tr.collider) {
            tr.collider.enabled = isVisible;
        }
        tr.gameObject.active = isVisible;
        return false;
    }

    public override void setVisible(bool flag){
        base.setVisible(flag);
        Utility.enumWidgets(transform, setVisibleCallback, flag);
    }
}
