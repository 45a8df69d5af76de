using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the atlas textures the open screens need loaded; PreLoadAtlasTex holds them and then calls
/// back.
/// </summary>
public class AtlasHoldTable : Singlton
{
    private Dictionary<string, int> mHeld = new Dictionary<string, int>();

    public void PreLoadAtlasTex(string[] atlasNames, Action callback)
    {
        foreach (string name in atlasNames)
        {
            int count;
            mHeld.TryGetValue(name, out count);
            mHeld[name] = count + 1;
        }
        if (callback != null)
        {
            callback();
        }
    }
}
