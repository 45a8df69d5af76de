// Stand-in for NGUI 2.x NGUITools helpers (NGUI is not available here).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
    public static float soundVolume { get { return PlayerPrefs.GetFloat("Sound", 1f); } set { PlayerPrefs.SetFloat("Sound", value); } }

    /// <summary>No sound device: nothing plays.</summary>
    public static AudioSource PlaySound(AudioClip clip) { return PlaySound(clip, 1f, 1f); }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return PlaySound(clip, volume, 1f); }
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) { return null; }

    public static WWW OpenURL(string url) { return string.IsNullOrEmpty(url) ? null : new WWW(url); }

    public static int RandomRange(int min, int max) { return min == max ? min : UnityEngine.Random.Range(min, max + 1); }

    /// <summary>The object's path, quoted: "Root/Child/Object".</summary>
    public static string GetHierarchy(GameObject obj)
    {
        string path = obj.name;
        while (obj.transform.parent != null) { obj = obj.transform.parent.gameObject; path = obj.name + "/" + path; }
        return "\"" + path + "\"";
    }

    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras) if ((cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        Attach(parent, go);
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }
    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddChild<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.depth = CalculateNextDepth(go);
        return sprite;
    }
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T comp = go.GetComponent<T>();
        for (Transform t = go.transform.parent; t != null && comp == null; t = t.parent) comp = t.gameObject.GetComponent<T>();
        return comp;
    }
    public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType(typeof(T)) as T[]; }
    public static bool IsChild(Transform parent, Transform child)
    {
        if (parent == null || child == null) return false;
        for (; child != null; child = child.parent) if (child == parent) return true;
        return false;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }
    public static void DestroyImmediate(Object obj) { if (obj != null) Object.DestroyImmediate(obj); }

    public static void Broadcast(string funcName) { Broadcast(funcName, null); }
    public static void Broadcast(string funcName, object param)
    {
        foreach (GameObject go in (GameObject[])Object.FindObjectsOfType(typeof(GameObject)))
            go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void SetActiveChildren(GameObject go, bool state)
    {
        foreach (Transform child in go.transform) child.gameObject.SetActive(state);
    }
    public static void MakePixelPerfect(Transform t)
    {
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null) w.MakePixelPerfect();
        foreach (Transform child in t) MakePixelPerfect(child);
    }

    public static string EncodeColor(Color c) { return NGUIMath.DecimalToHex(NGUIMath.ColorToInt(c) >> 8); }
    public static Color ParseColor(string text, int offset)
    {
        int r = (NGUIMath.HexToDecimal(text[offset]) << 4) | NGUIMath.HexToDecimal(text[offset + 1]);
        int g = (NGUIMath.HexToDecimal(text[offset + 2]) << 4) | NGUIMath.HexToDecimal(text[offset + 3]);
        int b = (NGUIMath.HexToDecimal(text[offset + 4]) << 4) | NGUIMath.HexToDecimal(text[offset + 5]);
        return new Color(r / 255f, g / 255f, b / 255f);
    }
    /// <summary>Removes NGUI colour codes: [rrggbb] and [-].</summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        var sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }
    static bool IsHex(string s, int start, int n)
    {
        for (int i = start; i < start + n; i++) if (!Uri.IsHexDigit(s[i])) return false;
        return true;
    }
}
