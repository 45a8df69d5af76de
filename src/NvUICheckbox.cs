/// <summary>
/// A check box element.
/// </summary>
public class NvUICheckbox : NvUIBase
{
}
