/// <summary>
/// The gift for one accumulated sign-in count, and whether it was claimed.
/// </summary>
public class SignBonusInfo
{
    public int accumulate_count;
    public bool is_get;
    public string gift_name;
    public string gift_description;
}
