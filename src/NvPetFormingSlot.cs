/// <summary>
/// A pet's formation cell: a tap raises eventOnSelected (sender the cell) when the cell may be
/// selected; mCanDrag says whether its pet may be dragged to another cell.
/// </summary>
public class NvPetFormingSlot : NvCharaSlotBase
{
    public event OnElementTriggered eventOnSelected;

    public bool mCanSelect = true;
    public bool mCanDrag = true;

    void OnClick()
    {
        if (mCanSelect && eventOnSelected != null)
        {
            eventOnSelected(this, null);
        }
    }
}
