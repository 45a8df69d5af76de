/// <summary>
/// This message carries a player_session_id string and the owner's UserBaseData record.
/// </summary>
public class MsgWorldPlayerLogin : MsgBase
{
    public string player_session_id;
    public UserBaseData owner;
}
