using UnityEngine;
using NetworkUtils;

/// <summary>
/// A screen's data: posts the screen's commands and hands each reply to its controller's
/// observers of that message.
/// </summary>
public class ModelBase : MonoBehaviour
{
    public ControllerBase Controller { get; set; }

    public void requestNetworkMessage(uint msgId)
    {
        requestNetworkMessage(msgId, NvNetworkHandler.getInstance().queryNetworkArgument(msgId));
    }

    public void requestNetworkMessage(uint msgId, NetworkArgument arg)
    {
        NvNetworkHandler.getInstance().postCommand(msgId, arg, OnNetworkOk, OnNetworkError);
    }

    private void OnNetworkOk(uint msgId, object obj, object userObj)
    {
        if (Controller != null)
            Controller.notifyDataObservers(msgId, obj);
    }

    private void OnNetworkError(uint msgId, string error, object userObj)
    {
        Utility.DebugLogError("ModelBase: message " + msgId + " failed: " + error);
    }
}
