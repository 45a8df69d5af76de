using System;
using UnityEngine;
using MobageUnity;

/// <summary>
/// The game's wrapper over the Mobage bank: the platform balance, and the purchase of N-coins with
/// it. m_EventOK tells of a finished purchase.
/// </summary>
public class MobageBalanceController : MonoBehaviour
{
    public static bool mbGetBalance = false;
    public static string mValBalance = "0";
    public static bool m_BalanceUpdated = false;

    public static event Action<string> m_EventOK;

    public event Action<string> m_EventError;

    private int mQuantity;
    private int mPrice;
    private string mName;

    /// <summary>
    /// The balance is fetched while the dialog shows.
    /// </summary>
    public void ShowBalanceDialog(Rect rc)
    {
        Bank.GetBalance(OnBalance);
    }

    public void CloseBalanceDialog()
    {
    }

    public void SetQuantity(int quantity)
    {
        mQuantity = quantity;
    }

    public void SetPrice(int price)
    {
        mPrice = price;
    }

    public void SetName(string name)
    {
        mName = name;
    }

    public void Buy()
    {
        Bank.Purchase(mName, mPrice, mQuantity, OnPurchased, OnError);
    }

    private void OnBalance(int balance)
    {
        mValBalance = balance.ToString();
        mbGetBalance = true;
        m_BalanceUpdated = true;
    }

    private void OnPurchased(string message)
    {
        Bank.GetBalance(OnBalance);
        if (m_EventOK != null)
        {
            m_EventOK(message);
        }
    }

    private void OnError(string err)
    {
        if (m_EventError != null)
        {
            m_EventError(err);
        }
    }
}
