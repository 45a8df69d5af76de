// Stand-in for the Mobage and LINE platform SDK namespaces; the game only imports them, so each holds one marker type.
// The Mobage bank is a billing service that can't be had here: nothing is paid, the balance is 0 and a purchase is refused, unless a test sets Bank.Balance.
using System;

namespace Mobage.Avatars.Util
{
    internal static class SdkMarker { }
}

namespace MobageUnity
{
    internal static class SdkMarker { }

    public static class Bank
    {
        public static int Balance = 0;

        public static void GetBalance(Action<int> onOk) { onOk(Balance); }

        public static void Purchase(string name, int price, int quantity, Action<string> onOk, Action<string> onError)
        {
            int cost = price * quantity;
            if (cost <= 0 || cost > Balance) { onError("purchase refused: balance " + Balance + ", cost " + cost); return; }
            Balance -= cost;
            onOk(name + " x" + quantity);
        }
    }
}

namespace LINE
{
    internal static class SdkMarker { }
}
