using System;

/// <summary>
/// The selected scroll's name and description on a recipe screen.
/// </summary>
[Serializable]
public class NvScrollDisplayGroup
{
    public NvUILabel mScrollName;
    public NvUILabel mScrollDesc;
}
