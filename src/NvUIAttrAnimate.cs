using UnityEngine;

/// <summary>
/// One attribute line of the lineage result: its name, a bar of the attribute's points against
/// the maximum, the points reached and a "full" hint. Play counts the points from one value to
/// another, mStep every mInterval seconds, then raises eventOnFinish.
/// </summary>
public class NvUIAttrAnimate : NvUIBase
{
    public NvUILabel mStaticLabel;
    public NvUIProgressBar mPBAttr;
    public NvUILabel mLblPts;
    public NvUILabel mStaticLblPtsFull;
    public float mInterval = 0.01f; // 秒
    public int mStep = 1;

    public event OnElementTriggered eventOnFinish;

    private bool mPlaying;
    private int mCurrent;
    private int mTo;
    private int mMax;
    private float mTicks;

    public void ShowPtsPanel(bool flag)
    {
        mLblPts.setVisible(flag);
    }

    public void Play(int from, int to, int max)
    {
        mCurrent = from;
        mTo = to;
        mMax = max;
        mTicks = 0;
        mPBAttr.MaxValue = max;
        ShowPtsPanel(true);
        ShowValue();
        mPlaying = true;
    }

    public void Stop()
    {
        mPlaying = false;
    }

    private void ShowValue()
    {
        mPBAttr.Value = mCurrent;
        mLblPts.text = mCurrent + "/" + mMax;
    }

    protected override void lazyUpdateImpl()
    {
        if (!mPlaying)
        {
            return;
        }

        mTicks += Time.deltaTime;
        while (mTicks >= mInterval && mCurrent != mTo)
        {
            mTicks -= mInterval;
            int left = mTo - mCurrent;
            mCurrent += System.Math.Sign(left) * System.Math.Min(mStep, System.Math.Abs(left));
        }
        ShowValue();

        if (mCurrent == mTo)
        {
            mPlaying = false;
            mStaticLblPtsFull.setVisible(mTo >= mMax);
            if (eventOnFinish != null)
            {
                eventOnFinish(this, null);
            }
        }
    }
}
