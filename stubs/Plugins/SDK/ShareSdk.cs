// Stand-in for the social share SDK's event source (EventManager); nothing native raises it here, only Raise does.
public enum WeiboShareKind { SINA, TENCENT, FACEBOOK }

public enum WeiboShareCBKind
{
    ON_SHARED, ON_AUTHORIZED, ON_SHARED_ERR_REBIND, ON_AUTHORIZE_ERR, ON_AUTHORIZE_ERR_FORBID, ON_AUTHORIZE_ERR_TOKEN_ERR,
    ON_SHARE_ERR, ON_SHARE_ERR_FORBID, ON_SHARE_ERR_TOKEN_ERR, ON_SHARE_SUCESS_WITH_OAUTH, ON_SHARE_SUCESS
}

public class EventManager
{
    public delegate void ShareHandler(object sender, WeiboShareKind kind, WeiboShareCBKind cb);

    static EventManager mInstance;
    public static EventManager Instance { get { return mInstance ?? (mInstance = new EventManager()); } }

    public event ShareHandler OnShare;

    /// <summary>What the native plugin does when the platform answers a share or an authorization.</summary>
    public void Raise(WeiboShareKind kind, WeiboShareCBKind cb) { OnShare?.Invoke(this, kind, cb); }
}
