using System.Collections.Generic;

/// <summary>
/// Chat reply (130002): one channel's messages, oldest first; time is in seconds since 1970 UTC and
/// to_id names the receiver of a private message.
/// </summary>
public class MsgChatData : MsgBase
{
    public class ChatMsg
    {
        public int user_id;
        public string name;
        public int time;
        public string content;
        public int to_id;
    }

    public List<ChatMsg> msgs;
}
