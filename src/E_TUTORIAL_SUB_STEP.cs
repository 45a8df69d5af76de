/// <summary>
/// The steps of the strengthening tutorial the screens report.
/// </summary>
public enum E_TUTORIAL_SUB_STEP
{
    STEP_11_3_CLICK_STRENGTHEN,
    STEP_11_5_CLOSE_STR,
}
