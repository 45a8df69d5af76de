/// <summary>
/// Kinds of the inventory's stackable things, as NvInventoryProxy.GetItemsCache takes them.
/// </summary>
public enum EItemType
{
    EIT_MATERIAL = NvInventoryProxy.KIND_MATERIAL,
}
