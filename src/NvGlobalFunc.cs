using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide helpers for loading resources, counting atlas users and freeing memory.
/// </summary>
public class NvGlobalFunc
{
    private static Dictionary<string, int> mAtlasUsers = new Dictionary<string, int>();

    public static float mLockLitTime = 0f;

    public static UnityEngine.Object ResourceLoad(string path)
    {
        UnityEngine.Object res = Resources.Load(path);
        if (res == null)
        {
            Utility.DebugLogError("NvGlobalFunc: no resource " + path);
        }
        return res;
    }

    /// <summary>
    /// Counts one more user of the named atlas; NvAtlasUnLoader counts it off again.
    /// </summary>
    public static void AddAtlasTexture(string name)
    {
        int count;
        mAtlasUsers.TryGetValue(name, out count);
        mAtlasUsers[name] = count + 1;
    }

    public static void RemoveAtlasTexture(string name)
    {
        int count;
        if (mAtlasUsers.TryGetValue(name, out count) && count > 0)
        {
            mAtlasUsers[name] = count - 1;
        }
    }

    public static void TryToGC()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public static void SetLockLitTime()
    {
        mLockLitTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// As ResourceLoad, of the given type when one is given.
    /// </summary>
    public static UnityEngine.Object ResourceLoad(string path, Type type)
    {
        return type == null ? ResourceLoad(path) : Resources.Load(path, type);
    }
}
