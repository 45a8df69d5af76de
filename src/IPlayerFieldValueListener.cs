/// <summary>
/// Told by NvPlayerManager when a field of the current player changes.
/// </summary>
public interface IPlayerFieldValueListener
{
    void OnPlayerFieldValueChange(string fieldName, object oldValue, object newValue);
}
