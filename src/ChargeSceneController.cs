using UnityEngine;

/// <summary>
/// The charge scene's controller (NvPlayerManager.ChargeController): opens the charge dialogs
/// under it over its full-screen collider, and holds what they share. The dialogs that other
/// screens open themselves (BuyEnergyController, BuyHarvestController, BuyTrapController) are
/// children too: the opener sets them up and sets STAT_INIT.
/// </summary>
public class ChargeSceneController : MonoBehaviour
{
    [System.NonSerialized]
    public NvSoundController m_SndCtrl;
    public MobageBalanceController m_MobageBalanceCtrl;
    public ExtendSlotController m_ExtendCtrl;
    public ChargeSceneModel m_Model = new ChargeSceneModel();

    private AndroidNCoinNotEnoughController mNCoinNotEnoughCtrl;
    private AndroidBuyNCoinController mBuyNCoinCtrl;

    void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
        m_SndCtrl = Singlton.getInstance("NvSoundController") as NvSoundController;
        mNCoinNotEnoughCtrl = GetComponentInChildren<AndroidNCoinNotEnoughController>();
        mBuyNCoinCtrl = GetComponentInChildren<AndroidBuyNCoinController>();
        CloseCollider();
    }

    public void CloseCollider()
    {
        collider.enabled = false;
    }

    /// <summary>
    /// The "not enough N-coins" prompt, which offers the top-up.
    /// </summary>
    public void InsuffientNCoin()
    {
        mNCoinNotEnoughCtrl.SetStatus(E_BASIC_STAT.STAT_IN);
    }

    /// <summary>
    /// The N-coin top-up with the platform balance.
    /// </summary>
    public void BuyNCoin()
    {
        mBuyNCoinCtrl.SetStatus(E_BASIC_STAT.STAT_INIT);
    }

    /// <summary>
    /// The purchase of one more bag cell of that type.
    /// </summary>
    public void ShowExtend(ExtendSlotController.E_EXTEND_TYPE type)
    {
        m_ExtendCtrl.SetType(type);
        m_ExtendCtrl.SetStatus(E_BASIC_STAT.STAT_INIT);
    }

    /// <summary>
    /// Tells why a purchase can't be made (the text under the code's name).
    /// </summary>
    public void ShowWarning(MSG_ERR_CODE code)
    {
        CloseCollider();
        NvLocalizationManager loc = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).showMessageBox(loc.GetValue(code.ToString()), string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
    }
}
