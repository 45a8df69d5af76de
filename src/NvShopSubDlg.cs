/*
 * Holds the purchase quantity for one item in the buy popup. SetDisplay copies the item, resets
 * the quantity to 1 and reads the balance that matches pay_type from the player. The step handlers
 * change mGoodNum by 1 or 10, clamping at 0 on the way down with no upper limit, and each redraws
 * the total. NvShopDlg reads mData, mGoodNum, mPrice and mHoldMoney directly when confirm is
 * pressed.
 */
using UnityEngine;
using System.Collections.Generic;
/**
 * Buy subdlg panel
 */
public class NvShopSubDlg : MonoBehaviour {
   
    public UILabel m_LabelItemName;
    public UISprite m_ImgItem;
    public UILabel m_LabelItemDesc;
    public UILabel m_LabelItemNum;
    public UILabel m_LabelTotalMoney;
    public UISprite m_ImgMoney;
    // Button
    public NvUIButton m_BtnConfirm;
    public NvUIButton m_BtnCancel;

    public ShopItemInfo mData;
    /// <summary>
    /// These start at -1 until SetDisplay fills them; mHoldMoney keeps its previous value when
    /// pay_type is not 1, 2 or 3.
    /// </summary>
    public int mGoodNum = -1;
    public int mPrice = -1;
    public int mHoldMoney = -1;

    void OnAddNum()
    {
        NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        soundController.PlaySe("se_click", false);

        mGoodNum +=1;
        OnDisplayNum();
    }

    void OnAddTenNum()
    {
        NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        soundController.PlaySe("se_click", false);

        mGoodNum += 10;
        OnDisplayNum();
    }

    void OnDecreaseNum()
    {
        NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        soundController.PlaySe("se_click", false);

        mGoodNum -= 1;
        if (mGoodNum < 0)
        {
            mGoodNum = 0;
        }
        OnDisplayNum();
    }

    void OnDecreaseTenNum()
    {
        NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        soundController.PlaySe("se_click", false);

        mGoodNum -= 10;
        if (mGoodNum < 0)
        {
            mGoodNum = 0;
        }
        OnDisplayNum();
    }

    /// <summary>
    /// Shows "total/balance" and puts an NGUI colour tag before the balance when it is below the
    /// total. Example: 2 × 30 = 60 against 50 held shows 60/[ff0000]50, while 70 held shows 60/70.
    /// </summary>
    void OnDisplayNum()
    {
        m_LabelItemNum.text = mGoodNum.ToString();
        int totalPrice = mGoodNum * mPrice;
        string resStr = string.Empty;
        if (mHoldMoney < totalPrice)
        {
            resStr = "[ff0000]";
        }
        m_LabelTotalMoney.text = (mGoodNum * mPrice) + "/" + resStr + mHoldMoney;
    }

    /// <summary>
    /// Maps pay_type to a sprite name, with any unknown type falling back to the pay_type 1 sprite.
    /// </summary>
    private string SetMoneyIcon(int pay_type)
    {
        switch (pay_type)
        {
            case 1:
                return "ncoin";
            case 2:
                return "money";
            case 3:
                return "maturity";
            default:
                return "ncoin";
        }
    }


    public void SetDisplay(ShopItemInfo data, NvLocalizationManager mgr, Dictionary<string, DictItem> dict, Dictionary<string, Dictionary<string, CommonRes>> res, NvPlayer player)
    {
        this.mData = data.Clone();
        this.mGoodNum = 1;
        this.mPrice = data.present_price;
        switch (data.pay_type)
        {
            case 1:
                this.mHoldMoney = player.mCoin;
                break;
            case 2:
                this.mHoldMoney = player.money;
                break;
            case 3:
                this.mHoldMoney = player.maturity;
                break;
        }
        OnDisplayNum();

        if (res.ContainsKey("" + data.good_id))
        {
            string itemIconID = res["" + data.good_id]["0"].res_filename;
            m_ImgItem.spriteName = itemIconID;    
        }
        else
        {
            m_ImgItem.spriteName = "libao";
        }

        if (dict.ContainsKey("" + data.good_id))
        {
            m_LabelItemName.text = dict["" + data.good_id].name;
            m_LabelItemDesc.text = dict["" + data.good_id].description;   
        }
        else
        {
            m_LabelItemName.text = string.Empty;
            m_LabelItemDesc.text = string.Empty;
        }

        m_ImgMoney.spriteName = this.SetMoneyIcon(data.pay_type);
        
    }
}
