/*
 * Shows one channel's chat messages as reusable rows under a grid. Each of the three start methods
 * goes through Ask, which records the channel, blanks the rows and posts a request tagged with
 * that channel. OnGotMsg keeps only a reply whose tag still matches the current channel, stores
 * its messages and redraws. ShowRows does all the drawing: it filters private messages by
 * mPlayerId, creates rows only when the pool runs short and hides the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// The chat screen ("UIChat" in "Scene - Chat"). Each start asks the server for the messages of one
/// channel (130002) and shows one UIChatItem row per message; the private chat shows only the
/// messages with the player chosen by TurnToPlayer.
/// </summary>
public class UIChatManager : MonoBehaviour
{
    public UIGrid mGrid;

    public UnityEngine.Object mItemPrefab;

    /// <summary>
    /// The channel of the latest request. Replies tagged with any other channel are ignored.
    /// </summary>
    private ChatSystem.CHATTYPE mType = ChatSystem.CHATTYPE.TYPE_WORLD;

    /// <summary>
    /// Read only by the private-channel filter in ShowRows.
    /// </summary>
    private string mPlayerId = string.Empty;

    private List<MsgChatData.ChatMsg> mMsgs = new List<MsgChatData.ChatMsg>();

    /// <summary>
    /// A pool of rows that are created on demand and reused. Rows are never destroyed here, and
    /// surplus rows are hidden.
    /// </summary>
    private List<UIChatItem> mItems = new List<UIChatItem>();

    public void WorldStart()
    {
        Ask(ChatSystem.CHATTYPE.TYPE_WORLD);
    }

    public void UnionStart()
    {
        Ask(ChatSystem.CHATTYPE.TYPE_Union);
    }

    public void PlayerStart()
    {
        Ask(ChatSystem.CHATTYPE.TYPE_PLAYER);
    }

    public void TurnToPlayer(string playerId)
    {
        mPlayerId = playerId;
        // Redraws from the stored messages without asking the server again.
        ShowRows();
    }

    private void Ask(ChatSystem.CHATTYPE type)
    {
        mType = type;
        // Clearing first blanks the previous channel's rows until the new reply arrives.
        mMsgs.Clear();
        ShowRows();

        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHAT_GET_MSG);
        arg.modifyField("channel", ((int)type).ToString());
        // The channel travels with the request as userObj, so OnGotMsg can recognise a reply meant
        // for a channel that has since been left.
        arg.userObj = type;
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHAT_GET_MSG, arg, OnGotMsg, OnGotMsgFailed);
    }

    private void OnGotMsg(uint msgId, object obj, object userObj)
    {
        MsgChatData data = obj as MsgChatData;
        // A reply for a channel that was left meanwhile is dropped.
        if (this == null || (ChatSystem.CHATTYPE)userObj != mType)
            return;
        if (data == null || !data.isSuccess)
        {
            OnGotMsgFailed(msgId, data == null ? "no reply" : data.error, userObj);
            return;
        }
        // A reply without a message list shows as an empty channel rather than failing in
        // ShowRows.
        mMsgs = data.msgs ?? new List<MsgChatData.ChatMsg>();
        ShowRows();
    }

    private void OnGotMsgFailed(uint msgId, string errMessage, object userObj)
    {
        Utility.DebugLogError("UIChatManager: " + errMessage);
    }

    private void ShowRows()
    {
        int n = 0;
        foreach (MsgChatData.ChatMsg msg in mMsgs)
        {
            // In the private channel, a message shows only if the chosen player sent it or
            // received it.
            if (mType == ChatSystem.CHATTYPE.TYPE_PLAYER && msg.user_id.ToString() != mPlayerId && msg.to_id.ToString() != mPlayerId)
                continue;
            // n reaches the pool size only when every existing row is in use, so a new row is
            // made. For example, 3 rows and 5 shown messages create 2 more rows.
            if (n == mItems.Count)
            {
                GameObject obj = Utility.Instantiate(mItemPrefab) as GameObject;
                obj.name = "chat_item_" + string.Format("{0:D3}", n);
                obj.transform.parent = mGrid.transform;
                obj.transform.localScale = Vector3.one;
                mItems.Add(obj.GetComponent<UIChatItem>());
            }
            UIChatItem item = mItems[n++];
            item.gameObject.SetActiveRecursively(true);
            item.user.text = msg.name;
            // msg.time is read as seconds since 1970-01-01 UTC and shown in local time. For
            // example, 0 is 01-01 00:00 in UTC before the shift to local time.
            item.time.text = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(msg.time).ToLocalTime().ToString("MM-dd HH:mm");
            item.contex.text = msg.content;
            item.userid = msg.user_id.ToString();
        }
        for (int i = n; i < mItems.Count; i++)
            mItems[i].gameObject.SetActiveRecursively(false);
        // The grid is repositioned once, after all rows are filled and the surplus is hidden.
        mGrid.Reposition();
    }

    /// <summary>
    /// The close button: removes the chat scene and tells the opener.
    /// </summary>
    void OnClose()
    {
        // Destroy takes effect at the end of the frame, so the ChatSystem call on the next line
        // still runs.
        Destroy(transform.root.gameObject);
        (Singlton.getInstance("ChatSystem") as ChatSystem).Close();
    }
}
