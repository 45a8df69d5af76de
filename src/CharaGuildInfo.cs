/// <summary>
/// The guild of the player whose characters a list shows.
/// </summary>
public class CharaGuildInfo
{
    public string guild_name;
    public int guild_lv;
}
