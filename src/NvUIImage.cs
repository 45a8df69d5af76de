using UnityEngine;

/// <summary>
/// An image element over the NGUI sprite on its object.
/// </summary>
public class NvUIImage : NvUIBase
{
    public string spriteName
    {
        get { return GetComponent<UISprite>().spriteName; }
        set { GetComponent<UISprite>().spriteName = value; }
    }

    public Color spriteColor
    {
        get { return GetComponent<UISprite>().color; }
        set { GetComponent<UISprite>().color = value; }
    }

    public UIAtlas atlas
    {
        get { return GetComponent<UISprite>().atlas; }
        set { GetComponent<UISprite>().atlas = value; }
    }
}
