using UnityEngine;

/// <summary>
/// The dart effect of a newly signed day, placed on that day's dart.
/// </summary>
public class SignDailyEffect : MonoBehaviour
{
    public void SetDartPositionID(Vector3 worldPos)
    {
        transform.position = worldPos;
    }
}
