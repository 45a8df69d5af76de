using UnityEngine;

/// <summary>
/// The battle grid: each side has boxes 1..9 in three columns of three (box 1..3 the front
/// column), and a box index carries its side's sign.
/// </summary>
public class NvBattleBoxController : Singlton
{
    private static int Sign(int box)
    {
        return box < 0 ? -1 : 1;
    }

    public int GetColumnIndex(int box)
    {
        return Sign(box) * ((Mathf.Abs(box) - 1) / 3 + 1);
    }

    public int GetRowIndex(int box)
    {
        return Sign(box) * ((Mathf.Abs(box) - 1) % 3 + 1);
    }

    /// <summary>
    /// The front box of the box's row.
    /// </summary>
    public int GetRowAttackIndex(int box)
    {
        return GetRowIndex(box);
    }
}
