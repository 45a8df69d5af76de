using UnityEngine;

/// <summary>
/// The colour of an avatar card's background.
/// </summary>
public class NvAvatarBgColorChange : MonoBehaviour
{
}
