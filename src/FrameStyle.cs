/// <summary>
/// The layout of a RewardFrame: the full entry, the short one, or none yet (forces a re-layout).
/// </summary>
public enum FrameStyle
{
    STYLE_NORMAL = 0,
    STYLE_EASY,
    STYLE_NIL,
}
