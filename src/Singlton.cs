using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out one live instance per component name: the one already in the scene, or a new
/// persistent object of that name holding the component.
/// </summary>
public class Singlton : MonoBehaviour
{
    private static Dictionary<string, Component> mInstances = new Dictionary<string, Component>();

    public static Component getInstance(string typeName)
    {
        Component inst;
        if (mInstances.TryGetValue(typeName, out inst) && inst != null)
        {
            return inst;
        }

        Type type = typeof(Singlton).Assembly.GetType(typeName);
        if (type == null)
        {
            Utility.DebugLogError("Singlton: no component named " + typeName);
            return null;
        }

        inst = FindObjectOfType(type) as Component;
        if (inst == null)
        {
            GameObject obj = new GameObject(typeName);
            DontDestroyOnLoad(obj);
            inst = obj.AddComponent(type);
        }
        mInstances[typeName] = inst;
        return inst;
    }
}
