using UnityEngine;

/// <summary>
/// The sign-in dialog's questions: type 0 asks before a re-sign for coins and calls the accept
/// callback on Yes, type 1 tells the gift just received.
/// </summary>
public class SignConfirm : MonoBehaviour
{
    public delegate void OnAccept();

    public void Open(int type, int coin, OnAccept onAccept, string giftName, int giftNum)
    {
        NvLocalizationManager loc = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        NvCommonUIManager ui = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        if (type == 0)
        {
            ui.showMessageBox(string.Format(loc.GetValue("SignResignConfirm"), coin), string.Empty,
                NvMessageBox.EMessageBoxStyle.eStyle_YesNo,
                delegate(int result, object userContext)
                {
                    if (result == (int)NvMessageBox.EResult.Button1_Yes && onAccept != null)
                    {
                        onAccept();
                    }
                });
        }
        else
        {
            ui.showMessageBox(string.Format(loc.GetValue("SignGiftGet"), giftName, giftNum), string.Empty,
                NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
        }
    }
}
