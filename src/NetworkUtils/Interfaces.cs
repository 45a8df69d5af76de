/*
 * Callback contracts for network results: success and error handlers, where the delegate forms
 * also carry a message id and a caller object.
 */
namespace NetworkUtils
{
    public interface INetworkListener
    {
        void OnOk(object obj);

        void OnError(string errMessage);
    }
    public delegate void NetworkGenericCallback(uint msgId, object obj, object userObj);

    public delegate void NetworkGenericErrorCallback(uint msgId, string errMessage, object userObj);
}
