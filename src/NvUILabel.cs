using UnityEngine;

/// <summary>
/// A text element over the NGUI label on its object.
/// </summary>
public class NvUILabel : NvUIBase
{
    public string text
    {
        get { return GetComponent<UILabel>().text; }
        set { GetComponent<UILabel>().text = value; }
    }
}
