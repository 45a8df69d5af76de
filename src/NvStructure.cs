using UnityEngine;

/// <summary>
/// A plot on the construction site (NvPlayerDataXChange.LastSelectedStructure): where it is, and
/// the harvest it has gathered since its last cooldown.
/// </summary>
public class NvStructure : MonoBehaviour
{
    public int location;
    public int mGatherCounter;

    public void ClearGatherCounter()
    {
        mGatherCounter = 0;
    }
}
