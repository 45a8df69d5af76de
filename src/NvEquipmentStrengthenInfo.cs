using UnityEngine;

/// <summary>
/// What the strengthen dialog shows of a piece of gear: its levels now and next, the cost, and
/// the stat lines.
/// </summary>
public class NvEquipmentStrengthenInfo
{
    public string equipName;
    public int rank;
    public int curLv;
    public int newLv;
    public string coinName;
    public string coinNum;
    public bool isMax;
    public bool HasRate;
    public string strMax;
    public string iconName;
    public Vector3 iconScale;
    public string m_EquipBaseAttr;
    public string m_EquipWXAttr;
}
