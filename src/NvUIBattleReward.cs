/*
 * Fills the reward screen's labels from the given amounts and adds those gains to the current
 * player. When a button is chosen, it closes the dialog and then calls the matching delegate.
 * SetEnableQuit shows or hides the OK and village buttons together, and SetEnableContinue does the
 * same for the continue button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a won fight gave (exp, gold, coins, maturity and up to six items), which it adds to the
/// current player; then continue (the next fight), OK (back to the area) or back to the village.
/// </summary>
public class NvUIBattleReward : NvUIDialogBase
{
    public delegate void OnChoose();

    public OnChoose EventOnContinue;
    public OnChoose EventOnOk;
    public OnChoose EventOnBackToVillage;

    public UILabel m_ExpLabel;
    public UILabel m_GoldLabel;
    public UILabel m_CoinLabel;
    public UILabel m_MaturityLabel;
    public UILabel[] m_ItemLabels = new UILabel[6];
    public GameObject m_ContinueButton;
    public GameObject m_OkButton;
    public GameObject m_VillageButton;

    public void SetEnableQuit(bool enable)
    {
        m_OkButton.active = enable;
        m_VillageButton.active = enable;
    }

    public void SetEnableContinue(bool enable)
    {
        m_ContinueButton.active = enable;
    }

    public void SetReward(MsgBase msg, int exp, int gold, int mcoin, int maturity, List<RewardItemBase> items, UserBaseData userdata)
    {
        m_ExpLabel.text = "Exp +" + exp;
        m_GoldLabel.text = "Gold +" + gold;
        m_CoinLabel.text = "Coins +" + mcoin;
        m_MaturityLabel.text = "Maturity +" + maturity;
        // A null items list leaves all six labels empty, and so does every slot past the list's
        // end. For example, an item with amount 3 shows its dictionary name from msg followed by "
        // x3".
        for (int i = 0; i < m_ItemLabels.Length; i++)
        {
            RewardItemBase item = items != null && i < items.Count ? items[i] : null;
            m_ItemLabels[i].text = item != null ? msg.GetDictName(item.id) + " x" + item.amount : string.Empty;
        }

        // Each field is set to the player's current value plus the gain, so exp 120 with exp 30
        // becomes 150. Calling SetReward twice adds the gains twice.
        NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
        player.SetFeild("exp", player.exp + exp);
        player.SetFeild("money", player.money + gold);
        player.SetFeild("mCoin", player.mCoin + mcoin);
        player.SetFeild("maturity", player.maturity + maturity);
    }

    void OnContinue()
    {
        // The dialog closes before the delegate runs. With no delegate set, the dialog only
        // closes.
        closeDialog();
        if (EventOnContinue != null)
            EventOnContinue();
    }

    void OnOk()
    {
        closeDialog();
        if (EventOnOk != null)
            EventOnOk();
    }

    void OnBackToVillage()
    {
        closeDialog();
        if (EventOnBackToVillage != null)
            EventOnBackToVillage();
    }
}
