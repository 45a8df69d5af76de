/// <summary>
/// The friend who helps in a fight, as the help-attack cut-in shows it.
/// </summary>
public class NvHelpAttackItem
{
    public string name;
    public int school;
    public int lv;
}
