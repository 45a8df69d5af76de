/// <summary>
/// A scene that SceneManager adds, with the callback to call once it is there.
/// </summary>
public class SceneLoadItem
{
    public delegate void delegateCallBack(string sceneName);

    public string sceneName;
    public delegateCallBack callBack;
}
