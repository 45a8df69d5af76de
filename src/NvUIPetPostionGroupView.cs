using System.Collections.Generic;

/// <summary>
/// The pets' formation: cell i holds the pet at position i + 1. Init takes the pets (and their owner's
/// level), Apply puts each pet in its cell, and the selected cell is highlighted.
/// </summary>
public class NvUIPetPostionGroupView : NvUIBase
{
    public NvPetFormingSlot[] mCharasOnField = new NvPetFormingSlot[0];

    private NvFormingProxy.FormingCharacter[] mCharas = new NvFormingProxy.FormingCharacter[0];

    public void Init(NvFormingProxy.FormingCharacter[] charas, int playerLv)
    {
        mCharas = charas;
    }

    public void Apply()
    {
        for (int i = 0; i < mCharasOnField.Length; i++)
        {
            NvFormingProxy.FormingCharacter onField = null;
            foreach (NvFormingProxy.FormingCharacter c in mCharas)
            {
                if (c.position == i + 1)
                {
                    onField = c;
                }
            }
            mCharasOnField[i].SetChara(onField);
            mCharasOnField[i].ShowHighLight(false);
            mCharasOnField[i].eventOnSelected -= OnSlotSelected;
            mCharasOnField[i].eventOnSelected += OnSlotSelected;
        }
    }

    /// <summary>
    /// The lowest position that holds a pet, or 0 when none does.
    /// </summary>
    public int FindFirstOnFieldPetPostion()
    {
        for (int i = 0; i < mCharasOnField.Length; i++)
        {
            if (mCharasOnField[i].mChara != null)
            {
                return i + 1;
            }
        }
        return 0;
    }

    public void SelectedSlot(int index)
    {
        for (int i = 0; i < mCharasOnField.Length; i++)
        {
            mCharasOnField[i].ShowHighLight(i == index);
        }
    }

    private void OnSlotSelected(object sender, object context)
    {
        SelectedSlot(System.Array.IndexOf(mCharasOnField, sender as NvPetFormingSlot));
    }
}
