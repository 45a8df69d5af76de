using UnityEngine;

/// <summary>
/// A component that waits on NvTimerController: its timers are dropped when it is destroyed.
/// </summary>
public class NvTimerListener : MonoBehaviour
{
}
