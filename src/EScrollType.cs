/// <summary>
/// The kinds of recipe scroll, as the scroll list and use commands send them: gear (forge),
/// techniques (compound) and items (fuse).
/// </summary>
public enum EScrollType
{
    EST_EQUIP = 0,
    EST_CRAFT = 1,
    EST_FUSE = 2,
}
