/*
 * A tap arrives as the OnClick message, and the flag last passed to setEnable picks which of the
 * two events it raises, each with null context.
 */
using UnityEngine;

/// <summary>
/// A button that raises eventOnClick when tapped while enabled.
/// </summary>
public class NvUIButton : NvUIBase
{
    public event OnElementTriggered eventOnClick;

    public event OnElementTriggered eventOnClickWhileDisabled;

    private bool mEnable = true;

    public void setEnable(bool enable)
    {
        mEnable = enable;
        UIButton button = GetComponent<UIButton>();
        if (button != null)
        {
            button.UpdateColor(enable, true);
        }
    }

    void OnClick()
    {
        // With no handler on the matching event nothing happens, and a disabled tap never falls
        // through to eventOnClick.
        if (mEnable && eventOnClick != null)
        {
            eventOnClick(this, null);
        }
        else if (!mEnable && eventOnClickWhileDisabled != null)
        {
            eventOnClickWhileDisabled(this, null);
        }
    }
}
