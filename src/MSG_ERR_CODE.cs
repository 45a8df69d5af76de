/// <summary>
/// The server's error codes for the charge purchases (err_code of a refused reply).
/// </summary>
public enum MSG_ERR_CODE
{
    E_OK = 0,
    E_ERR_INSUFFICIENT_NCOIN = 1,
    E_ERR_MAX_EXCEED = 2,
    E_ERR_NO_NEED_CD = 3,
    E_ERR_HARVEST_FULL = 4,

    /// <summary>
    /// Refused without a code.
    /// </summary>
    E_ERR_UNKNOWN = 99,
}
