/// <summary>
/// One area of the world map: its region, whether it is open (0) or locked (1), and its text.
/// </summary>
public class WorldMapDTO
{
    public int RegionId;
    public int Status;
    public string Description;
}
