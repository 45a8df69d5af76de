using UnityEngine;

/// <summary>
/// A running tutorial: the screens tell it which of its steps is showing and when one closes.
/// </summary>
public class NvTutorial : MonoBehaviour
{
    public string mActiveStep;
    public bool mMsgShown;

    public void TutorialChkActive(string step)
    {
        mActiveStep = step;
        mMsgShown = true;
    }

    public void TutorialSignClose(string step)
    {
        if (mActiveStep == step)
            mActiveStep = null;
    }

    public void TutorialCloseMsg2()
    {
        mMsgShown = false;
    }

    /// <summary>
    /// A purchase dialog has come up: its hint message goes.
    /// </summary>
    public void TutorialAccessClose()
    {
        mMsgShown = false;
    }

    /// <summary>
    /// The purchase was confirmed: the next hint message shows.
    /// </summary>
    public void TutorialAccessCreate()
    {
        mMsgShown = true;
    }

    /// <summary>
    /// The screen the player is inside now.
    /// </summary>
    public string mInside;

    /// <summary>
    /// The strengthening step the tutorial points at.
    /// </summary>
    public E_TUTORIAL_SUB_STEP mStrengthStep;

    public void TutorialChkInside(string screen)
    {
        mInside = screen;
    }

    /// <summary>
    /// The hint circle on the strengthen button goes.
    /// </summary>
    public void TutorialCancleStrengthBt()
    {
        mMsgShown = false;
    }

    public void TutorialStrength(E_TUTORIAL_SUB_STEP step)
    {
        mStrengthStep = step;
    }

    /// <summary>
    /// The inheritance result was closed: its hint message goes.
    /// </summary>
    public void TutorialCloseInherit()
    {
        mMsgShown = false;
    }

    /// <summary>
    /// While a step is showing, only the button it names may be used.
    /// </summary>
    public bool TutorialButtonEnable(string button)
    {
        return mActiveStep == null || mActiveStep == button;
    }
}
