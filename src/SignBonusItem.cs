/*
 * Shows one reward tile in the sign dialog's grid. SetBonusItemValue stores the reward info and
 * picks the display state from the player's cumulative sign count. It also fills the count label
 * from a localized template and hooks a click handler. OnItemClick plays a sound and forwards the
 * stored info when the tile is enabled.
 */
using UnityEngine;

public class SignBonusItem : MonoBehaviour
{
    public delegate void OnClickEventHandler(SignBonusInfo info);
    public event OnClickEventHandler m_ClickEventHanlder;
    
    public UISprite m_Base;
    public UISprite m_Gift;
    public UISprite m_Get;
    public UILabel m_Accu;
    public UILabel m_NvName;

    private SIGN_BONUS_ITEM_STATE m_State;
    private SignBonusInfo m_Info;
    private bool m_Enable = false;

    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
     
    }

    public void OnItemClick()
    {
        if (m_Enable == true)
        {
            NvSoundController nvSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
            nvSoundController.PlaySe("se_click");

            if (m_ClickEventHanlder != null)
            {
                m_ClickEventHanlder(m_Info);
            }
        }
        else
        {
            NvSoundController nvSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
            nvSoundController.PlaySe("se_unable");
        }
    }

    /// <summary>
    /// E_ENABLE and E_DISABLE both leave clicks allowed and differ only in the base sprite and
    /// m_Get visibility. E_HIDE deactivates the tile and blocks clicks.
    /// </summary>
    public void SetBonusItemState(SIGN_BONUS_ITEM_STATE state)
    {
        m_State = state;
       
        if (m_State == SIGN_BONUS_ITEM_STATE.E_HIDE)
        {
            gameObject.SetActiveRecursively(false);
            m_Enable = false;
            m_Get.enabled = false;
        }
        else if (m_State == SIGN_BONUS_ITEM_STATE.E_ENABLE)
        {
            gameObject.SetActiveRecursively(true);
            m_Base.spriteName = "ranking_on";
            m_Enable = true;
            m_Get.enabled = true;
        }
        else if (m_State == SIGN_BONUS_ITEM_STATE.E_DISABLE)
        {
            gameObject.SetActiveRecursively(true);
            m_Base.spriteName = "ranking_off";
            m_Enable = true;
            m_Get.enabled = false;
        }
    }

    public void SetBonusItemValue(int my_accumulate, SignBonusInfo info, OnClickEventHandler clickEvent)
    {
        m_Info = info;

        // With my_accumulate 3, tiles for counts 1 to 3 are enabled and tiles for 4 to 7 are
        // disabled.
        SetBonusItemState(m_Info.accumulate_count <= my_accumulate ? SIGN_BONUS_ITEM_STATE.E_ENABLE : SIGN_BONUS_ITEM_STATE.E_DISABLE);

        NvLocalizationManager nvLocMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        string strAccu = nvLocMgr.GetValue("SignAccu");
        // The localized template carries the literal XXX, which is replaced by the tile's count.
        m_Accu.text = strAccu.Replace("XXX", m_Info.accumulate_count.ToString());


        m_Get.spriteName = m_Info.is_get ? "draw_off" : "draw_on";

        m_NvName.text = m_Info.gift_name;


        if (clickEvent == null)
        {
            return;
        }

        // A handler is added only when none is registered, so repeated refreshes keep one
        // subscription and any later, different delegate is not added.
        if (m_ClickEventHanlder == null)
        {
            m_ClickEventHanlder += clickEvent;
        }
    }


}
