/// <summary>
/// What the screens hand each other about the player: the construction plot last selected.
/// </summary>
public class NvPlayerDataXChange : NvProxy
{
    public NvStructure LastSelectedStructure;
}
