/// <summary>
/// A player proxy slot; its data members come with the screens that use it.
/// </summary>
public class NvCharaCraftListinBagProxy : NvProxy
{
}
