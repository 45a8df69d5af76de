/*
 * A test MonoBehaviour. Once the network handler is available, it posts a create-session command
 * with fixed field values. On success it logs the reply, then posts an explore-dungeon command.
 * That command's argument is built from the handler's preset argument with dungeon_id and user_id
 * filled in, and the test logs again if that reply reports success. Both error callbacks do
 * nothing.
 */
using UnityEngine;
using System.Collections;
using NetworkUtils;

public class TesterNetworkHandler : MonoBehaviour
{
    IEnumerator Start()
    {
        // Wait for network handler that belongs to the same game object.
        yield return NvNetworkHandler.getInstance();

        NetworkArgument arg = new NetworkArgument();
        arg.addField("user_id", "2007");
        arg.addField("token", "DUMMY");
        arg.addField("gamertag", "DUMMY");
        arg.addField("token_secret", "DUMMY");

        NvNetworkHandler.getInstance().postCommandSafe((uint)ENetworkCmd.eNC_MSG_CREATE_SESSION, arg, OnOk, OnError);
    }

    private void OnOk(uint msgId, System.Object obj, System.Object userObj)
    {
        Utility.DebugLog("=======> SUCCESS!!!!!!!!!");
        MsgBase resp = obj as MsgBase;
        Utility.DebugLog("msg.success = "+resp.success);

        // Starts from the preset argument for the explore-dungeon command. modifyField only logs an error if
        // dungeon_id is not already present there.
        NetworkArgument arg  = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_EXPLORE_DUNGEON);
        arg.modifyField("dungeon_id", "610102");
        // addField leaves user_id unchanged if the preset argument already contains it, so "2007"
        // applies only when the key is absent.
        arg.addField("user_id", "2007");
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_EXPLORE_DUNGEON, arg, OnDungeonOk, OnDungeonError);

    }

    private void OnDungeonOk(uint msgId, System.Object obj, System.Object userObj)
    {
        Utility.DebugLog("TEST =======> SUCCESS!!!!!!!!!");
        MsgBase resp = obj as MsgBase;
        // This branch tests isSuccess, while OnOk logs the success field.
        if (resp.isSuccess)
        {
            Utility.DebugLog("222222222222222222222=======> SUCCESS!!!!!!!!!");
        }
        else
        {
        }
    }

    private void OnError(uint msgId, string strError, System.Object userObj)
    {
    }

    private void OnDungeonError(uint msgId, string strError, System.Object userObj)
    {
    }
}
