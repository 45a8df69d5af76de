/// <summary>
/// One good of the shop list: what it costs in which currency (pay_type 1 N-coin, 2 gold,
/// 3 maturity), and for a timed sale (classify eIC_1) its original price and end time.
/// </summary>
public class ShopItemInfo
{
    public long good_id;
    public long event_id;
    public int pay_type;
    public int original_price;
    public int present_price;
    public int classify;
    public int end_time;
    public int current_time;

    public ShopItemInfo Clone()
    {
        return MemberwiseClone() as ShopItemInfo;
    }
}
