using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the area scene (the dungeons of the player's current area) in place of the running
/// scenes, and calls back once it is there.
/// </summary>
public class AreaSceneSingltonControler : Singlton
{
    public string mSceneName = "Scene - Area";

    public void Open(bool bAsync = false, SceneLoadItem.delegateCallBack callBack = null, object userObj = null)
    {
        Application.LoadLevel(mSceneName);
        if (callBack != null)
            StartCoroutine(CallWhenLoaded(callBack));
    }

    private IEnumerator CallWhenLoaded(SceneLoadItem.delegateCallBack callBack)
    {
        while (Application.loadedLevelName != mSceneName)
            yield return null;
        callBack(mSceneName);
    }
}
