using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the area scene (the dungeons of the player's current area) in place of the running
/// scenes, and calls back once it is there.
/// </summary>
public class AreaSceneSingltonControler : Singlton
{
    public string mSceneName = "Scene - Area";
    public string mFightScene = "Scene - Fight";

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

    /// <summary>
    /// A dungeon button of the area scene (named by its dungeon id): the player enters that
    /// dungeon's first fight.
    /// </summary>
    public void EnterDungeon(GameObject button)
    {
        NvPlayerManager.getInstance().SetDungeonId(int.Parse(button.name));
        NvBattleManager battle = Singlton.getInstance("NvBattleManager") as NvBattleManager;
        battle.m_BattleType = BattleMode.DungeonBattle;
        battle.m_CurStep = 1;
        Application.LoadLevel(mFightScene);
    }
}
