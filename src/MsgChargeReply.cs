/// <summary>
/// Base of the charge purchase replies: the error code of a refusal, and the player after the
/// purchase.
/// </summary>
public class MsgChargeReply : MsgBase
{
    public int err_code;
    public UserBaseData owner;
}
