using UnityEngine;

/// <summary>
/// The congratulation shown after a good draw (object "Congratulation" of CongratulateScene): the
/// title shows the kind of draw, and a tap on it ends the congratulation, calls mOnCallBack and
/// removes it.
/// </summary>
public class CongratulateController : MonoBehaviour
{
    public enum CongratulateType
    {
        E_JITI,
        E_SHANG,
        E_DI,
        E_TIAN,
        E_ZHONGSHOU,
    }

    public delegate void CallBack();

    public CallBack mOnCallBack;
    public UISprite mTitle;

    public void SetType(CongratulateType type)
    {
        mTitle.spriteName = type.ToString();
    }

    private void OnClick()
    {
        if (mOnCallBack != null)
        {
            mOnCallBack();
        }
        Destroy(gameObject);
    }
}
