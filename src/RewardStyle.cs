/// <summary>
/// What a RewardFrame holds: a pending reward, or a gift (which shows its bubble while it can be
/// fetched).
/// </summary>
public enum RewardStyle
{
    STYLE_REWARD = 0,
    STYLE_GIFT,
}
