/*
 * Opens the chat scene and, once it has loaded, starts the chat UI in player, world or union mode.
 * Open stores the mode and player id before asking the scene manager to load, and
 * OnNoticeSceneLoaded reads them when the load callback fires. A separately stored close callback
 * runs once on Close.
 */
using UnityEngine;

public class ChatSystem : MonoBehaviour
{
    public enum CHATTYPE
    {
        TYPE_PLAYER,
        TYPE_WORLD,
		TYPE_Union
    }
    public delegate void delegateClose();
    private int playerID;
    private delegateClose closeCallBack;
    CHATTYPE curType = CHATTYPE.TYPE_WORLD;
    public void Open(CHATTYPE type,int id = 0)
    {
        curType = type;
        playerID = id;

        // Without a scene manager nothing loads, though the mode and id are already stored.
        SceneManager sceneMng = Singlton.getInstance("SceneManager") as SceneManager;
        if (null == sceneMng)
        {
            return;
        }

        sceneMng.AddScene("Scene - Chat", new SceneLoadItem.delegateCallBack(OnNoticeSceneLoaded), true);
    }
    public void OnNoticeSceneLoaded(string name)
    {
        GameObject root = GameObject.Find("UIChat");
        if ( root != null)
        {
            UIChatManager manager = root.GetComponent<UIChatManager>();
            if (manager != null)
            {
                switch (curType)
                {
                    case CHATTYPE.TYPE_PLAYER:
                        manager.PlayerStart();
                        // Player mode opens a conversation with the stored id as text, e.g. 42
                        // gives "42".
                        manager.TurnToPlayer(playerID.ToString());
                        break;
                    case CHATTYPE.TYPE_Union:
                        manager.UnionStart();
                        break;
                    case CHATTYPE.TYPE_WORLD:
                        manager.WorldStart();
                        break;
                    default:
                        break;

                }
            }
        }    
    }


    public void CloseCallBack(delegateClose callback)
    {
        closeCallBack = callback;
    }
    public void Close()
    {
        // The callback is cleared after it runs, so a second Close does nothing until
        // CloseCallBack sets a new one.
        if (closeCallBack != null)
        {
            closeCallBack();
            closeCallBack = null;
        }
    }
}
