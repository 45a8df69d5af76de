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
}
