using UnityEngine;

/// <summary>
/// A cell of an item grid.
/// </summary>
public class NvUIItemSlot : MonoBehaviour
{
}
