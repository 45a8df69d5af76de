/// <summary>
/// A technique cell of the character, for one of its three technique slots.
/// </summary>
public class NvCraftDeployingSlot : NvCraftSlotBase
{
}
