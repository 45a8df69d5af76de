/// <summary>
/// Whether a finger is dragging something; taps are ignored meanwhile.
/// </summary>
public class NvCursorManager : Singlton
{
    public bool IsDragging;

    public static NvCursorManager getInstance()
    {
        return getInstance("NvCursorManager") as NvCursorManager;
    }
}
