using UnityEngine;

/// <summary>
/// A message with one or two buttons; the callback gets the pressed button as an EResult.
/// </summary>
public class NvMessageBox : NvUIBase
{
    public enum EMessageBoxStyle
    {
        eStyle_OkayOnly,
        eStyle_YesNo,
        eStyle_OkayCancel,
    }

    public enum EResult
    {
        Button1_Yes,
        Button2_No,
        eResult_Okay = Button1_Yes,
    }

    public delegate void OnMessageBoxResult(int result, object userContext);

    public UILabel mLblTitle;
    public UILabel mLblMsg;
    public NvUIButton mBtn1;
    public NvUIButton mBtn2;
    public UILabel mLblBtn1;
    public UILabel mLblBtn2;

    private OnMessageBoxResult mCallback;
    private object mUserContext;

    public void Show(string msg, string title, EMessageBoxStyle style, OnMessageBoxResult callback, object userContext)
    {
        NvLocalizationManager loc = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        mLblMsg.text = msg;
        mLblTitle.text = title;
        mLblBtn1.text = loc.GetValue(style == EMessageBoxStyle.eStyle_YesNo ? "MsgBoxYes" : "MsgBoxOk");
        mLblBtn2.text = loc.GetValue(style == EMessageBoxStyle.eStyle_YesNo ? "MsgBoxNo" : "MsgBoxCancel");
        mBtn2.gameObject.SetActiveRecursively(style != EMessageBoxStyle.eStyle_OkayOnly);
        mCallback = callback;
        mUserContext = userContext;
        mBtn1.eventOnClick += OnButton1;
        mBtn2.eventOnClick += OnButton2;
    }

    private void OnButton1(object sender, object context)
    {
        Finish(EResult.Button1_Yes);
    }

    private void OnButton2(object sender, object context)
    {
        Finish(EResult.Button2_No);
    }

    private void Finish(EResult result)
    {
        this.result = result;
        Destroy(gameObject);
        if (mCallback != null)
        {
            mCallback((int)result, mUserContext);
        }
    }

    /// <summary>
    /// The button that closed the box.
    /// </summary>
    public EResult result;
}
