using UnityEngine;

/// <summary>
/// The charge scene's controller (NvPlayerManager.ChargeController): opens the charge dialogs
/// under it over its full-screen collider, and holds what they share.
/// </summary>
public class ChargeSceneController : MonoBehaviour
{
    [System.NonSerialized]
    public NvSoundController m_SndCtrl;
    public MobageBalanceController m_MobageBalanceCtrl;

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
}
