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

    public static NvFightPostionController GetFightPostionController()
    {
        return UnityEngine.Object.FindObjectOfType(typeof(NvFightPostionController)) as NvFightPostionController;
    }

    public static NvFightController GetFightController()
    {
        return UnityEngine.Object.FindObjectOfType(typeof(NvFightController)) as NvFightController;
    }

    public static NvSkillController GetSkillController()
    {
        return Singlton.getInstance("NvSkillController") as NvSkillController;
    }

    /// <summary>
    /// The object effects attach to: the fighter's own object (it has no separate model here).
    /// </summary>
    public static GameObject GetResObj(GameObject obj)
    {
        return obj;
    }

    public static void AddValueToDicList(ref Dictionary<int, HashSet<int>> dic, int key, int value)
    {
        HashSet<int> set;
        if (!dic.TryGetValue(key, out set))
        {
            set = new HashSet<int>();
            dic[key] = set;
        }
        set.Add(value);
    }

    /// <summary>
    /// Writes the object as JSON to the file (debug builds keep the last fight this way).
    /// </summary>
    public static void SaveJson(object obj, string path)
    {
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        System.IO.File.WriteAllText(path, LitJson.JsonMapper.ToJson(obj));
    }

    public class PetAttr
    {
        public string attrname;
        public string attrvalue;
    }

    /// <summary>
    /// A pet's attributes by name, in a fixed order; with withZero the ones at 0 are listed too.
    /// </summary>
    public static Dictionary<string, PetAttr> GetPetAttrsList(NvFormingProxy.FormingCharacter chr, bool withZero)
    {
        Dictionary<string, PetAttr> list = new Dictionary<string, PetAttr>();
        string[] names = { "STR ", "WIZ ", "DEF ", "DEX ", "RES " };
        int[] values = { chr.str, chr.wiz, chr.def, chr.dex, chr.res };
        for (int i = 0; i < names.Length; i++)
        {
            if (withZero || values[i] != 0)
            {
                PetAttr attr = new PetAttr();
                attr.attrname = names[i];
                attr.attrvalue = values[i].ToString();
                list[names[i]] = attr;
            }
        }
        return list;
    }
}
