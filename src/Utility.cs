using System;
using UnityEngine;

/// <summary>
/// Static helpers shared by the game's scripts: logging, instantiation, widget walks and time.
/// </summary>
public class Utility
{
    public delegate bool widgetCallback(Transform tr, object args);

    public delegate void InstCallBack(UnityEngine.Object realobj);

    public static void DebugLog(string msg)
    {
        Debug.Log(msg);
    }

    public static void DebugLog(string msg, object context)
    {
        Debug.Log(msg);
    }

    public static void DebugLogWarning(string msg)
    {
        Debug.LogWarning(msg);
    }

    public static void DebugLogError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void DebugLogError(string msg, object context, bool always)
    {
        Debug.LogError(msg);
    }

    public static UnityEngine.Object Instantiate(UnityEngine.Object prefab)
    {
        if (prefab == null)
            return null;
        return UnityEngine.Object.Instantiate(prefab);
    }

    /// <summary>
    /// Hands the new object to the callback once it exists.
    /// </summary>
    public static void InstantiateAsyn(UnityEngine.Object prefab, InstCallBack callback)
    {
        UnityEngine.Object realobj = Instantiate(prefab);
        if (realobj != null && callback != null)
            callback(realobj);
    }

    /// <summary>
    /// Visits every child below tr, depth first; a callback that returns true stops the walk into
    /// that child's own children.
    /// </summary>
    public static void enumWidgets(Transform tr, widgetCallback callback, object args)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform child = tr.GetChild(i);
            if (!callback(child, args))
                enumWidgets(child, callback, args);
        }
    }

    /// <summary>
    /// The NGUI colour tag a name of that rank (0..5) wears in battle; other ranks read as rank 0.
    /// </summary>
    public static string RankBattleColorCode(int rank)
    {
        string[] codes = { "[ffffff]", "[00ff00]", "[0096ff]", "[c040ff]", "[ff8000]", "[ff0000]" };
        return codes[rank >= 0 && rank < codes.Length ? rank : 0];
    }

    /// <summary>
    /// Whole seconds since 1970-01-01 UTC.
    /// </summary>
    public static double ConvertToUnixTimestamp(DateTime date)
    {
        return Math.Floor((date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
    }

    /// <summary>
    /// The current player's portrait sprite, by school and gender.
    /// </summary>
    public static string GetPlayerIconSpriteName()
    {
        NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
        return "head_" + player.school + "_" + player.gender;
    }

    public static DateTime ConvertFromUnixTimestamp(double timestamp)
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
    }

    /// <summary>
    /// The screen's size against the 960x640 layout the UI was made for.
    /// </summary>
    public static Vector3 GetScreenRatio()
    {
        return new Vector3(Screen.width / 960f, Screen.height / 640f, 1f);
    }

    /// <summary>
    /// The game's Java class on Android, whose static m_pInstance takes the share calls; it is read
    /// on Android only, and nothing on this desktop platform sets it.
    /// </summary>
    public static AndroidJavaClass m_JavaClass;

    /// <summary>
    /// Set while a forced re-authorization of that share service is due; a share that authorizes
    /// again clears it.
    /// </summary>
    public static bool AuthSinaForce = false;
    public static bool AuthTencentForce = false;
    public static bool AuthFacebookForce = false;

    /// <summary>
    /// The school's emblem sprite, named as the card frames are: 1 crow, 2 shark, 3 lizard, 4 fox,
    /// 5 butterfly, 6 bear, 8 ye, above 100 "a"; empty for another school.
    /// </summary>
    public static string School2SpriteName(int school)
    {
        if (school > 100)
            return "a";
        switch (school)
        {
            case 1: return "crow";
            case 2: return "shark";
            case 3: return "lizard";
            case 4: return "fox";
            case 5: return "butterfly";
            case 6: return "bear";
            case 8: return "ye";
        }
        return string.Empty;
    }

    /// <summary>
    /// The head icon of a player of that school and gender.
    /// </summary>
    public static string GetPlayerIconSpriteName(int school, int gender)
    {
        return "head_" + school + "_" + gender;
    }

    /// <summary>
    /// The NGUI colour tag of a name of that rank.
    /// </summary>
    public static string Rank2ColorCode(int rank)
    {
        return RankBattleColorCode(rank);
    }

    /// <summary>
    /// The localization key of a school's name.
    /// </summary>
    public static string School2LocKey(int school)
    {
        return "School" + school;
    }

    /// <summary>
    /// The localization key of a rank's name.
    /// </summary>
    public static string Rank2LocKey(int rank)
    {
        return "Rank" + rank;
    }

    /// <summary>
    /// The rank badge sprite, as the pet card names them: 0 lower, 1 middle, 2 up, 3 land, 4 sky,
    /// 5 ying; empty for another rank.
    /// </summary>
    public static string Rank2SpriteName(int rank)
    {
        string[] names = { "lower", "middle", "up", "land", "sky", "ying" };
        return rank >= 0 && rank < names.Length ? names[rank] : string.Empty;
    }

    /// <summary>
    /// Non-ASCII characters written as \uXXXX escapes.
    /// </summary>
    public static string EncodeNonAsciiCharacters(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in value)
        {
            if (c > 127)
            {
                sb.Append("\\u" + ((int)c).ToString("x4"));
            }
            else
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// The NGUI colour tag of an item name of that rank.
    /// </summary>
    public static string SetItemQualityColor(int rank)
    {
        return Rank2ColorCode(rank);
    }

    /// <summary>
    /// The school's emblem sprite.
    /// </summary>
    public static string School2IconSpriteName(int school)
    {
        return School2SpriteName(school);
    }
}
