using UnityEngine;

/// <summary>
/// Marks the fight scene's field, where the fighters stand.
/// </summary>
public class NvFightSceneController : MonoBehaviour
{
}
