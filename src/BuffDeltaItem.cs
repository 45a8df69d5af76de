/// <summary>
/// Two numbers, added and removed, stored per key in an actor's buff_delta.
/// </summary>
public class BuffDeltaItem
{
    public int added;
    public int removed;
}
