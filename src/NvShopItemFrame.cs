/*
 * Displays one shop item in a grid. SetData fills icon, name, description and prices from the
 * proxy's lookup tables, keyed by good_id as a string, and items of classify eIC_1 also get a
 * remaining-time label. Update then advances a local clock by frame time, recomputes the span to
 * end_time and rewrites that label only when its text changes. Items of classify eIC_0 leave the
 * label empty, which makes Update return early.
 */
using UnityEngine;
using System.Collections.Generic;

public class NvShopItemFrame : MonoBehaviour
{
    public Transform m_rootTransForm;
    public NvUIImage m_ImgItemIcon;
    public UILabel m_LabelName;
    public UILabel m_LabelDesc;
    public UILabel m_LabelOrgPrice;
    public UILabel m_labelOrgPriceNum;
    public NvUIImage m_ImgOrgMoney;
    public UILabel m_LabelCurPrice;
    public UILabel m_LabelCurPriceNum;
    public NvUIImage m_ImgCurMoney;
    public UILabel m_LabelRemainTime;
    public UISprite m_ImgBar;
    public UISprite m_ImgSign;
    public NvUIButton m_BtnBuy;
    public ShopItemInfo mData;
    private System.TimeSpan m_RealExpireTime;
    private NvLocalizationManager m_localMgr;

    private string strRemainTime = string.Empty;
    private string strRemainTimeOld = string.Empty;

    /// <summary>
    /// Seeded from the current_time passed to SetData and advanced by deltaTime; the int cast in
    /// Update truncates, so the countdown only moves per whole unit.
    /// </summary>
    private double m_CurrentTime = -1.0;

    void Update()
    {

        if (m_LabelRemainTime.text == string.Empty)
        {
            return;
        }

        m_CurrentTime += UnityEngine.Time.deltaTime;

        m_RealExpireTime = GetExpireTime((int)m_CurrentTime, mData.end_time);
        strRemainTime = GetTimeText(m_RealExpireTime, m_localMgr);

        // The label is written only when the formatted text differs from the last one shown.
        if (0 != strRemainTime.CompareTo(strRemainTimeOld))
        {
            m_LabelRemainTime.text = strRemainTime;
            strRemainTimeOld = strRemainTime;
        }
    }

    private string SetMoneyIcon(int pay_type)
    {
        switch (pay_type)
        {
            case 1:
                return "mcoin";

            case 2:
                return "money";
            case 3:
                return "maturity";
            default:
                return "mcoin";
        }
    }

    public System.TimeSpan GetExpireTime(int _current_time, int _end_time)
    {
        System.DateTime currentdate = Utility.ConvertFromUnixTimestamp(_current_time);
        System.DateTime endtime = Utility.ConvertFromUnixTimestamp(_end_time);
        return endtime - currentdate;
    }
    /// <summary>
    /// Always starts with the RaidBossRemainTime text and a colon. A span of a day or more shows
    /// only the more-than-a-day text; a positive span under a minute shows the less-than-a-minute
    /// text; zero or negative shows the time-over text. Otherwise hours and minutes are appended,
    /// each only if non-zero. Example: 1 h 30 min gives remain:1 hour-text 30 min-text, while 2 h 0
    /// min 5 s gives only remain:2 hour-text.
    /// </summary>
    public string GetTimeText(System.TimeSpan _expiredate, NvLocalizationManager mgr)
    {
        string retstr = string.Empty;
        System.TimeSpan ts = _expiredate;

		retstr = mgr.GetValue("RaidBossRemainTime");
		retstr += ":";
		
		if(ts.Days > 0)
		{
			retstr += mgr.GetValue("RaidBossTimeMoreThanOneDay");
		}
		else if(ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes <=0 && ts.Seconds > 0)
		{
			retstr += mgr.GetValue("RaidBossTimeLessThanOneMin");
		}
		else if(ts.Days <= 0 && ts.Hours <= 0 && ts.Minutes <=0 && ts.Seconds <= 0)
		{
			retstr += mgr.GetValue("RaidBossBossTimeOver");
		}
		else
		{
			
	        if (ts.Hours > 0)
	        {
	            retstr += ts.Hours + mgr.GetValue("RaidBossTimeHour");
	        }
	        if (ts.Minutes > 0)
	        {
	            retstr += ts.Minutes + mgr.GetValue("RaidBossTimeMin");
	        } 
    	}
		
        return retstr;
	}

    /// <summary>
    /// current_time is written into the caller's object before the frame stores its own clone.
    /// </summary>
    public void SetData(ShopItemInfo data, NvLocalizationManager mgr, Dictionary<string, DictItem> dict, Dictionary<string, Dictionary<string, CommonRes>> res, int current_time)
    {
        Vector3 ratio = Utility.GetScreenRatio();
        m_rootTransForm.localScale = ratio;

        this.m_localMgr = mgr;
        this.m_CurrentTime = (double)current_time;
        data.current_time = current_time;

        this.mData = data.Clone();
        // The icon comes from the "0" entry of the item's resource map; items without an entry
        // fall back to a fixed sprite name.
        if (res.ContainsKey("" + data.good_id))
        {
            string itemIconID = res["" + data.good_id]["0"].res_filename;
            m_ImgItemIcon.spriteName = itemIconID;
        }
        else
        {
            m_ImgItemIcon.spriteName = "libao";
        }

        if (dict.ContainsKey("" + data.good_id))
        {
            m_LabelName.text = dict["" + data.good_id].name;
            m_LabelDesc.text = dict["" + data.good_id].description;
        }
        else
        {
            m_LabelName.text = string.Empty;
            m_LabelDesc.text = string.Empty;
        }
        // Only classify eIC_1 and eIC_0 set the price labels; any other value leaves the earlier
        // texts unchanged.
        if (data.classify == (int)EItemClassify.eIC_1)
        {
            m_LabelOrgPrice.text = mgr.GetValue("OrgPriceStr") + mgr.GetValue("Colon");
            m_labelOrgPriceNum.text = data.original_price.ToString();
            m_ImgOrgMoney.spriteName = this.SetMoneyIcon(data.pay_type);
            m_ImgOrgMoney.setVisible(true);
            m_ImgBar.enabled = true;

            m_LabelCurPrice.text = mgr.GetValue("CurPriceStr") + mgr.GetValue("Colon");
            // The bracketed hex prefix is an NGUI inline colour tag on the price.
            m_LabelCurPriceNum.text = "[00ff00]" + data.present_price;
            m_ImgCurMoney.spriteName = this.SetMoneyIcon(data.pay_type);
            m_ImgCurMoney.setVisible(true);
                
            // Giving eIC_1 items a non-empty remaining-time label is what lets Update run the
            // countdown.
            m_RealExpireTime = GetExpireTime((int)m_CurrentTime,data.end_time);
            string strTime = GetTimeText(m_RealExpireTime,mgr);
            m_LabelRemainTime.text = strTime;
            m_ImgSign.spriteName = "hot";
            m_ImgSign.gameObject.SetActive(true);
        }
        else if (data.classify == (int)EItemClassify.eIC_0)
        {
            m_LabelCurPrice.text = string.Empty;
            m_LabelCurPriceNum.text = string.Empty;
            m_ImgCurMoney.setVisible(false);
            // An empty remaining-time label makes Update return immediately for this frame.
            m_LabelRemainTime.text = string.Empty;
            m_ImgBar.enabled = false;

            m_LabelOrgPrice.text = mgr.GetValue("PriceStr") + mgr.GetValue("Colon");
            m_labelOrgPriceNum.text = "[00ff00]" + data.present_price;
            m_ImgOrgMoney.spriteName = this.SetMoneyIcon(data.pay_type);
            m_ImgOrgMoney.setVisible(true);
            m_ImgSign.gameObject.SetActive(false);

        }

    }
}
