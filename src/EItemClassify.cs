/// <summary>
/// How a shop good is sold: eIC_0 at its price, eIC_1 as a timed sale.
/// </summary>
public enum EItemClassify
{
    eIC_0 = 0,
    eIC_1 = 1,
}
