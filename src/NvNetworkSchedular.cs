using System.Collections.Generic;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// Keeps the named network tasks and their listeners.
/// </summary>
public class NvNetworkSchedular : Singlton
{
    private static NvNetworkSchedular mInstance = null;

    private Dictionary<string, INetworkListener> mTasks = new Dictionary<string, INetworkListener>();

    public static NvNetworkSchedular getInstance()
    {
        if (mInstance == null)
        {
            mInstance = getInstance("NvNetworkSchedular") as NvNetworkSchedular;
        }
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
    }

    public bool removeTask(string name)
    {
        return mTasks.Remove(name);
    }
}
