using UnityEngine;

/// <summary>
/// The player's mail box, a child of the player object.
/// </summary>
public class NvMailBox : MonoBehaviour
{
}
