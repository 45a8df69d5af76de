/// <summary>
/// One reward entry: an id and how many of it are given.
/// </summary>
public class RewardItemBase
{
    public int id;
    public int amount;
}
