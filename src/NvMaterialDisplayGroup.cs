using System;

/// <summary>
/// A material cell of a recipe screen with the name and description shown when it is selected,
/// and the material's id and the dungeon that drops it (0 for none).
/// </summary>
[Serializable]
public class NvMaterialDisplayGroup
{
    public NvUIMaterialItem mMaterialItem;
    public NvUILabel mMaterialName2;
    public NvUILabel mMaterialDesc;
    public int mMaterialID;
    public int mMaterialDungeonID;
}
