using UnityEngine;

/// <summary>
/// A number element over the NGUI label on its object: the label shows the value, in the number's
/// colour.
/// </summary>
public class NvUINumLabel : NvUIBase
{
    private int mValue;

    public int Value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            GetComponent<UILabel>().text = value.ToString();
        }
    }

    public Color NumColor
    {
        get { return GetComponent<UILabel>().color; }
        set { GetComponent<UILabel>().color = value; }
    }
}
