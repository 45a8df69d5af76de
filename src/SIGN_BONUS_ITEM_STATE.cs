/// <summary>
/// How a sign-in bonus tile looks.
/// </summary>
public enum SIGN_BONUS_ITEM_STATE
{
    E_HIDE,
    E_ENABLE,
    E_DISABLE,
}
