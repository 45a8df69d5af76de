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
    /// A screen has come up: the hint message that led to it goes.
    /// </summary>
    public void TutorialCloseMsg()
    {
        mMsgShown = false;
    }

    /// <summary>
    /// A screen of the step has opened: that step is the active one.
    /// </summary>
    public void TutorialChkInside(string step)
    {
        mActiveStep = step;
    }

    public int mBuiltBuildingId;

    /// <summary>
    /// A building was built: the tutorial notes which.
    /// </summary>
    public void TutorialBuildingIdChk(int buildingId)
    {
        mBuiltBuildingId = buildingId;
    }

    /// <summary>
    /// The strengthening step the tutorial points at.
    /// </summary>
    public E_TUTORIAL_SUB_STEP mStrengthStep;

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
