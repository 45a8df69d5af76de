using UnityEngine;

/// <summary>
/// A bar element: the foreground sprite is scaled along x to Value/MaxValue, and the label over
/// the bar shows valueText.
/// </summary>
public class NvUIProgressBar : NvUIBase
{
    public UISprite mForeground;
    public UILabel mLabel;

    private float mValue;
    private float mMaxValue = 1f;

    public float Value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            Refresh();
        }
    }

    public float MaxValue
    {
        get { return mMaxValue; }
        set
        {
            mMaxValue = value;
            Refresh();
        }
    }

    public string valueText
    {
        get { return mLabel.text; }
        set { mLabel.text = value; }
    }

    private void Refresh()
    {
        float ratio = mMaxValue > 0 ? Mathf.Clamp01(mValue / mMaxValue) : 0f;
        Vector3 scale = mForeground.transform.localScale;
        mForeground.transform.localScale = new Vector3(ratio, scale.y, scale.z);
    }
}
