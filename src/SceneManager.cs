using System.Collections;
using UnityEngine;

/// <summary>
/// Adds scenes to the running one and calls back with the scene's name once it is loaded.
/// </summary>
public class SceneManager : Singlton
{
    public void AddScene(string sceneName, SceneLoadItem.delegateCallBack callBack, bool bAsync)
    {
        SceneLoadItem item = new SceneLoadItem();
        item.sceneName = sceneName;
        item.callBack = callBack;
        if (bAsync)
        {
            StartCoroutine(LoadAsync(item));
        }
        else
        {
            Application.LoadLevelAdditive(sceneName);
            Loaded(item);
        }
    }

    private IEnumerator LoadAsync(SceneLoadItem item)
    {
        yield return Application.LoadLevelAdditiveAsync(item.sceneName);
        Loaded(item);
    }

    /// <summary>
    /// The scene that ChangeScene left, for a way back.
    /// </summary>
    public string msPreSceneName;

    private void Loaded(SceneLoadItem item)
    {
        if (item.callBack != null)
        {
            item.callBack(item.sceneName);
        }
    }

    public void AddScene(string sceneName, SceneLoadItem.delegateCallBack callBack)
    {
        AddScene(sceneName, callBack, false);
    }

    /// <summary>
    /// Loads the scene in place of the running ones.
    /// </summary>
    public void ChangeScene(string sceneName)
    {
        msPreSceneName = Application.loadedLevelName;
        Application.LoadLevel(sceneName);
    }
}
