using UnityEngine;

/// <summary>
/// What the strengthen dialog shows of a technique: its levels now and next, the cost, and the
/// building level the strengthening needs.
/// </summary>
public class NvNinjutsuStrengthenInfo
{
    public int craftId;
    public int curLv;
    public int newLv;
    public string craftName;
    public string description;
    public string coinName;
    public string coinNum;
    public string iconName;
    public string baseLineTitle;
    public string baseLineLv;
    public bool isMax;
    public bool HasRate;
    public Vector3 iconScale;
}
