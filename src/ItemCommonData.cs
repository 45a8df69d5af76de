/// <summary>
/// Fields shared by the material, item and trap entries of the inventory replies.
/// </summary>
public class ItemCommonData
{
    public int amount;
    public int price;
    public int reg_date;
}
