using UnityEngine;

/// <summary>
/// The player's activities, a child of the player object.
/// </summary>
public class NvActivityManager : MonoBehaviour
{
}
