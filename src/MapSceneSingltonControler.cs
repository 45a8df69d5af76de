using UnityEngine;

/// <summary>
/// Opens the world map scene over the current one and closes it again.
/// </summary>
public class MapSceneSingltonControler : Singlton
{
    public string mSceneName = "Scene - WorldMap";
    public string mRootName = "WorldMapUIRoot";

    public void Open()
    {
        if (GameObject.Find(mRootName) != null)
            return;
        (Singlton.getInstance("SceneManager") as SceneManager).AddScene(mSceneName, null, false);
    }

    public void Close()
    {
        GameObject root = GameObject.Find(mRootName);
        if (root != null)
            Destroy(root);
    }
}
