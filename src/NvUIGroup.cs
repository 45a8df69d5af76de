/// <summary>
/// A group of elements shown and hidden together (NvUIBase.setVisible does it for the subtree).
/// </summary>
public class NvUIGroup : NvUIBase
{
}
