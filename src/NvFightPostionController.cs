using UnityEngine;

/// <summary>
/// Where each box stands on the field: our side on the left (x &lt; 0), theirs on the right.
/// </summary>
public class NvFightPostionController : MonoBehaviour
{
    public float m_ColumnWidth = 100f;
    public float m_RowHeight = 80f;

    public Vector3 GetPostion(int box)
    {
        if (box == 0)
            return Vector3.zero;
        NvBattleBoxController boxes = Singlton.getInstance("NvBattleBoxController") as NvBattleBoxController;
        int column = boxes.GetColumnIndex(box);
        int row = Mathf.Abs(boxes.GetRowIndex(box));
        float side = box > 0 ? -1f : 1f;
        return new Vector3(side * Mathf.Abs(column) * m_ColumnWidth, (2 - row) * m_RowHeight, 0);
    }

    /// <summary>
    /// A friend helper strikes from the middle of the other side's front.
    /// </summary>
    public Vector3 GetHelpAttackTargetPos(int box)
    {
        return GetPostion(box > 0 ? -2 : 2);
    }
}
