/*
 * A lazily created singleton that caches Unity objects by name and returns them as GameObjects.
 * Names registered through AddAnimation are served from the table. Any other name falls back to
 * Resources.Load, and that result is not cached.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public  class NvAnimationStore {
    static NvAnimationStore _inst = null;
    private Dictionary<string,UnityEngine.Object> animationTable = new Dictionary<string, UnityEngine.Object>();
    public static NvAnimationStore Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new NvAnimationStore();
            }
            return _inst;
        }
    }

    private NvAnimationStore() 
    {
    }

    public void AddAnimation(string name, UnityEngine.Object resObj)
    {
        // Indexer assignment replaces any existing entry with the same name.
        animationTable[name] = resObj;
    }

    public void ClearAll()
    {
        animationTable.Clear();
    }

    public GameObject LoadAnimationObj(string name)
    {
        if (animationTable.ContainsKey(name))
        {
            // This is a direct cast, so a stored object that is not a GameObject throws
            // InvalidCastException. The fallback below uses "as" and yields null instead.
            return (GameObject)animationTable[name];
        }

        return Resources.Load(name) as GameObject;
    }
}
