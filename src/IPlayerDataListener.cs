/// <summary>
/// Told by a player proxy when a command it was listened to for has answered.
/// </summary>
public interface IPlayerDataListener
{
    void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj);

    void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj);
}
