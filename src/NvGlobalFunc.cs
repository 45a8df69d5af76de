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

    private static readonly string[] sPetAttrKeys = { "STR", "WIZ", "DEF", "RES", "DEX" };

    /// <summary>
    /// A pet's attributes (STR, WIZ, DEF, RES, DEX) by key, in that order, each named in the
    /// player's language; with withZero the ones at 0 are listed too.
    /// </summary>
    public static Dictionary<string, NvPetAttrItem> GetPetAttrsList(NvFormingProxy.FormingCharacter chr, bool withZero)
    {
        NvLocalizationManager locMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        int[] values = { chr.str, chr.wiz, chr.def, chr.res, chr.dex };
        Dictionary<string, NvPetAttrItem> list = new Dictionary<string, NvPetAttrItem>();
        for (int i = 0; i < sPetAttrKeys.Length; i++)
        {
            if (withZero || values[i] != 0)
            {
                NvPetAttrItem item = new NvPetAttrItem();
                item.attrname = locMgr.GetValue(sPetAttrKeys[i]) + " ";
                item.attrvalue = values[i];
                list[sPetAttrKeys[i]] = item;
            }
        }
        return list;
    }

    /// <summary>
    /// The icons of a pet's attributes that are not 0 ("attr_str" ... "attr_dex") with their
    /// values, in the order STR, WIZ, DEF, RES, DEX.
    /// </summary>
    public static Dictionary<string, int> GetPetAttrResNameForPet(NvPlayerData.NvCharaBaseData data)
    {
        return PetAttrResNames(new int[] { data.str, data.wiz, data.def, data.res, data.dex });
    }

    public static Dictionary<string, int> GetPetAttrResNameForPet(NvFormingProxy.FormingCharacter chr)
    {
        return PetAttrResNames(new int[] { chr.str, chr.wiz, chr.def, chr.res, chr.dex });
    }

    private static Dictionary<string, int> PetAttrResNames(int[] values)
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        for (int i = 0; i < sPetAttrKeys.Length; i++)
        {
            if (values[i] != 0)
            {
                dic["attr_" + sPetAttrKeys[i].ToLower()] = values[i];
            }
        }
        return dic;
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

    /// <summary>
    /// Shows a button's sprite as usable (its own colour) or not (greyed).
    /// </summary>
    public static void SetCheckSprite(UISprite sprite, bool enable)
    {
        if (sprite != null)
        {
            sprite.color = enable ? Color.white : Color.gray;
        }
    }
}
