using System;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// The boot scene's starter: makes the game's singletons, logs in to the game server (session,
/// world list, player login), puts the owner into the current player and opens the main menu.
/// </summary>
public class NvGame : MonoBehaviour
{
    /// <summary>
    /// Off while a platform dialog owns the back key.
    /// </summary>
    public static bool gEnableKeyChecker = true;

    public string mMainMenuScene = "Scene - MainMenu";

    private static readonly string[] mSingletons =
    {
        "NvLocalizationManager", "NvCommonUIManager", "NvSoundController", "SceneManager",
        "NvPlayerManager", "NvNetworkHandler", "NvSignListener",
        "MapSceneSingltonControler", "AreaSceneSingltonControler",
    };

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        foreach (string name in mSingletons)
        {
            Singlton.getInstance(name);
        }
        (Singlton.getInstance("NvSignListener") as NvSignListener).m_OnClose += OnDialogClosed;

        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_SESSION, OnSession, OnLoginFailed);
    }

    private bool IsOk(uint msgId, object obj)
    {
        MsgBase msg = obj as MsgBase;
        if (msg == null || !msg.isSuccess)
        {
            Utility.DebugLogError("NvGame: login step " + msgId + " refused: " + (msg != null ? msg.error : "no reply"));
            return false;
        }
        return true;
    }

    private void OnSession(uint msgId, object obj, object userObj)
    {
        if (IsOk(msgId, obj))
        {
            NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_WORLD_LIST, OnWorldList, OnLoginFailed);
        }
    }

    /// <summary>
    /// Logs in to the world the player is in, or else to the first open one.
    /// </summary>
    private void OnWorldList(uint msgId, object obj, object userObj)
    {
        if (!IsOk(msgId, obj))
        {
            return;
        }
        WorldServerStatus world = null;
        foreach (WorldServerStatus status in (obj as MsgWorldList).world_list.Values)
        {
            if (status.isPLayerIn == 1 || (world == null && status.open_flag == 1))
            {
                world = status;
            }
        }
        if (world == null)
        {
            Utility.DebugLogError("NvGame: no open world");
            return;
        }
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_PLAYER_LOGIN);
        arg.modifyField("world_id", world.id.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_PLAYER_LOGIN, arg, OnPlayerLogin, OnLoginFailed);
    }

    private void OnPlayerLogin(uint msgId, object obj, object userObj)
    {
        if (IsOk(msgId, obj))
        {
            NvPlayerManager.getInstance().CurrentPlayer.SetBaseData((obj as MsgWorldPlayerLogin).owner);
            Application.LoadLevel(mMainMenuScene);
        }
    }

    /// <summary>
    /// A dialog may have spent or given coins and gold, so the player is read again.
    /// </summary>
    private void OnDialogClosed(object sender, EventArgs e)
    {
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_USER_STATUS, OnUserStatus, OnLoginFailed);
    }

    private void OnUserStatus(uint msgId, object obj, object userObj)
    {
        if (IsOk(msgId, obj))
        {
            NvPlayerManager.getInstance().CurrentPlayer.SetBaseData((obj as MsgUserStatus).owner);
        }
    }

    private void OnLoginFailed(uint msgId, string errMessage, object userObj)
    {
        Utility.DebugLogError("NvGame: command " + msgId + " failed: " + errMessage);
    }
}
