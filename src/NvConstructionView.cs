using UnityEngine;

/// <summary>
/// The construction view; the recipe screens only hold a field of it.
/// </summary>
public class NvConstructionView : MonoBehaviour
{
}
