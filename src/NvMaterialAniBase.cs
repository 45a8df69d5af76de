using UnityEngine;

/// <summary>
/// A material's icon that flies into the target when a recipe is used.
/// </summary>
public class NvMaterialAniBase : NvUIBase
{
    public NvUIImage mImage;

    /// <summary>
    /// Shows the icon of the material materialId, from the given atlas and sprite.
    /// </summary>
    public void SetImage(int materialId, UIAtlas atlas, string spriteName)
    {
        mImage.atlas = atlas;
        mImage.spriteName = spriteName;
        setVisible(true);
    }
}
