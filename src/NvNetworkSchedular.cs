using System.Collections.Generic;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// Keeps the named network tasks and their listeners.
/// </summary>
public class NvNetworkSchedular : Singlton
{
    private Dictionary<string, INetworkListener> mTasks = new Dictionary<string, INetworkListener>();

    public static NvNetworkSchedular getInstance()
    {
        return getInstance("NvNetworkSchedular") as NvNetworkSchedular;
    }

    public bool removeTask(string name)
    {
        return mTasks.Remove(name);
    }
}
