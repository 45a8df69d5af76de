using System.Collections.Generic;

/// <summary>
/// Which atlases each UI prefab draws from, by prefab name (none recorded: the atlases here are
/// blank placeholders).
/// </summary>
public class NvAtlasRecorder : Singlton
{
    private Dictionary<string, string[]> mUINeedAtlas = new Dictionary<string, string[]>();

    public string[] GetUINeedAtlas(string prefabName)
    {
        string[] atlases;
        if (mUINeedAtlas.TryGetValue(prefabName, out atlases))
        {
            return atlases;
        }
        return new string[0];
    }
}
