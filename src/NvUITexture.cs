using UnityEngine;

/// <summary>
/// A picture element: TextureResName loads the texture from Resources, MatColor tints its
/// material.
/// </summary>
public class NvUITexture : NvUIBase
{
    private string mTextureResName;
    private Material mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));

    public Texture mainTexture { get; private set; }

    public string TextureResName
    {
        get { return mTextureResName; }
        set
        {
            mTextureResName = value;
            mainTexture = Resources.Load(value, typeof(Texture)) as Texture;
        }
    }

    public Color MatColor
    {
        get { return mMaterial.color; }
        set { mMaterial.color = value; }
    }
}
