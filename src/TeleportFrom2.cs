using UnityEngine;

/// <summary>
/// Lays a list out again after its items changed: the tables under it are repositioned, at once,
/// or on the next frame with bLater.
/// </summary>
public class TeleportFrom2 : MonoBehaviour
{
    public void ApplyPostion(bool bLater)
    {
        foreach (UITable table in GetComponentsInChildren<UITable>())
        {
            if (bLater)
            {
                table.repositionNow = true;
            }
            else
            {
                table.Reposition();
            }
        }
    }
}
