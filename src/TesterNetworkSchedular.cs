/*
 * A test MonoBehaviour implementing INetworkListener. It waits for the network scheduler, logs
 * error messages passed to OnError, and destroys its own GameObject after about 60 seconds. On
 * destroy it asks the scheduler to remove a task named testTask and logs if that removal returned
 * true.
 */
using UnityEngine;
using System.Collections;

public class TesterNetworkSchedular : MonoBehaviour, NetworkUtils.INetworkListener
{
    public float fTime;
    #region NetworkListener implementation
    public void OnOk (object obj)
    {
    }

    public void OnError (string errMessage)
    {
        Utility.DebugLog("=========> failed : " + errMessage);
    }
    #endregion

    IEnumerator Start()
    {
        // Wait for network schedular that belongs to the same game object.
        yield return NvNetworkSchedular.getInstance();
    }

    private void OnDestroy()
    {
        // Try remove this task.
        if (NvNetworkSchedular.getInstance().removeTask("testTask"))
        {
            Utility.DebugLog("=====> testTask removed!");
        }
    }

    private void Update()
    {
        // fTime is public, so Unity serializes it, and a start value set in the inspector shortens
        // the wait. For example, 50 leaves about 10 seconds before destruction.
        fTime += Time.deltaTime;
        if(fTime > 60f)
        {
            Utility.DebugLog("=====> time out, auto-destoried.");
            GameObject.Destroy(this.gameObject);
        }
    }
}
