/// <summary>
/// The charge dialogs' lifecycle: INIT (fetch what the dialog shows), WAITING (for that reply),
/// IN then IN_ING (show and play the in animation), NORMAL (takes input), OUT then OUT_ING (play
/// the out animation and hide), END (tell m_EventOnEndCB), CLEAR_EVT (closed; handlers dropped).
/// </summary>
public enum E_BASIC_STAT
{
    STAT_INIT,
    STAT_IN_ING,
    STAT_IN,
    STAT_NORMAL,
    STAT_WAITING,
    STAT_OUT,
    STAT_OUT_ING,
    STAT_END,
    STAT_CLEAR_EVT,
}
