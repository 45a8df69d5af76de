/*
 * Draws a whole number with up to seven digit images, where each sprite is named by the digit it
 * shows, and hides the slots a shorter number leaves unused. Setting mNumber splits the value into
 * seven decimal digits and turns every slot on. It then branches on the first nonzero digit and,
 * depending on pivot, either packs the digits into the leftmost slots or keeps each digit in its
 * own place-value slot so the number lines up on the right. Setting mColor tints every slot, and
 * setVisible toggles this object and the widgets beneath it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NvImgNumber : NvUIBase
{
    /// <summary>
    /// Chooses which edge the digits line up against when the number has fewer than seven digits.
    /// </summary>
    public enum ANCHOR
    {
        Left = 0,
        Right,
    }
    private int _mNumber;
    /// <summary>
    /// Reading returns the stored value only; assigning redraws the digit slots at once.
    /// </summary>
    public int mNumber
    {
        get
        {
            return this._mNumber;
        }
        set
        {
            this._mNumber = value;

            // Digits are stored highest place first, for example 4052 gives 0,0,0,4,0,5,2.
            int[] digits = new int[7];
            digits[0] = (this._mNumber / 1000000); // le
            digits[1] = ((this._mNumber / 100000) % 10);
            digits[2] = ((this._mNumber / 10000) % 10);
            digits[3] = ((this._mNumber / 1000) % 10);
            digits[4] = ((this._mNumber / 100) % 10);
            digits[5] = ((this._mNumber / 10) % 10);
            digits[6] = (this._mNumber % 10); // ri
            //Turn on all
            for (int i = 0; i < this.mImgNumber.Count; i++)
            {
                this.mImgNumber[i].setVisible(true);
            }

            if (this.pivot == ANCHOR.Left)
            {
                // Left anchor: the leading digit goes into slot 0 and the rest follow in order.
                // For 4052, slots 0 to 3 show 4, 0, 5, 2 and slots 4 to 6 are hidden. Zeros inside
                // the number are kept because only leading zeros decide the branch.
                if (digits[0] > 0) // 1 _ _ _ _ _ _
                {
                    this.mImgNumber[0].spriteName = "" + digits[0]; // le
                    this.mImgNumber[1].spriteName = "" + digits[1];
                    this.mImgNumber[2].spriteName = "" + digits[2];
                    this.mImgNumber[3].spriteName = "" + digits[3];
                    this.mImgNumber[4].spriteName = "" + digits[4];
                    this.mImgNumber[5].spriteName = "" + digits[5];
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] > 0) // 2 _ _ _ _ _
                {
                    this.mImgNumber[0].spriteName = "" + digits[1]; // le
                    this.mImgNumber[1].spriteName = "" + digits[2];
                    this.mImgNumber[2].spriteName = "" + digits[3];
                    this.mImgNumber[3].spriteName = "" + digits[4];
                    this.mImgNumber[4].spriteName = "" + digits[5];
                    this.mImgNumber[5].spriteName = "" + digits[6]; // ri
                    this.mImgNumber[6].setVisible(false);
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] > 0) // 3 _ _ _ _
                {
                    this.mImgNumber[0].spriteName = "" + digits[2]; // le
                    this.mImgNumber[1].spriteName = "" + digits[3];
                    this.mImgNumber[2].spriteName = "" + digits[4];
                    this.mImgNumber[3].spriteName = "" + digits[5];
                    this.mImgNumber[4].spriteName = "" + digits[6]; // ri
                    this.mImgNumber[5].setVisible(false);
                    this.mImgNumber[6].setVisible(false);
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] > 0) // 4 _ _ _
                {
                    this.mImgNumber[0].spriteName = "" + digits[3]; // le
                    this.mImgNumber[1].spriteName = "" + digits[4];
                    this.mImgNumber[2].spriteName = "" + digits[5];
                    this.mImgNumber[3].spriteName = "" + digits[6]; // ri
                    this.mImgNumber[4].setVisible(false);
                    this.mImgNumber[5].setVisible(false);
                    this.mImgNumber[6].setVisible(false);
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] == 0 && digits[4] > 0) // 5 _ _
                {
                    this.mImgNumber[0].spriteName = "" + digits[4]; // le
                    this.mImgNumber[1].spriteName = "" + digits[5];
                    this.mImgNumber[2].spriteName = "" + digits[6]; // ri
                    this.mImgNumber[3].setVisible(false);
                    this.mImgNumber[4].setVisible(false);
                    this.mImgNumber[5].setVisible(false);
                    this.mImgNumber[6].setVisible(false);
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] == 0 && digits[4] == 0 && digits[5] > 0) // 6 _
                {
                    this.mImgNumber[0].spriteName = "" + digits[5]; // le
                    this.mImgNumber[1].spriteName = "" + digits[6]; // ri
                    this.mImgNumber[2].setVisible(false);
                    this.mImgNumber[3].setVisible(false);
                    this.mImgNumber[4].setVisible(false);
                    this.mImgNumber[5].setVisible(false);
                    this.mImgNumber[6].setVisible(false);
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] == 0 && digits[4] == 0 && digits[5] == 0 && digits[6] >= 0) // 7
                {
                    this.mImgNumber[0].spriteName = "" + digits[6]; // le
                    this.mImgNumber[1].setVisible(false);
                    this.mImgNumber[2].setVisible(false);
                    this.mImgNumber[3].setVisible(false);
                    this.mImgNumber[4].setVisible(false);
                    this.mImgNumber[5].setVisible(false);
                    this.mImgNumber[6].setVisible(false);
                }
            }
            // go left
            else if (this.pivot == ANCHOR.Right)
            {
                // Right anchor: every digit stays in the slot of its place value and only the
                // slots for leading zeros are hidden. For 4052, slots 0 to 2 are hidden and slots
                // 3 to 6 show 4, 0, 5, 2.
                if (digits[0] > 0 ) // 1 _ _ _ _ _ _
                {
                    this.mImgNumber[0].spriteName = "" + digits[0]; // le
                    this.mImgNumber[1].spriteName = "" + digits[1];
                    this.mImgNumber[2].spriteName = "" + digits[2];
                    this.mImgNumber[3].spriteName = "" + digits[3];
                    this.mImgNumber[4].spriteName = "" + digits[4];
                    this.mImgNumber[5].spriteName = "" + digits[5];
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] > 0) // 2 _ _ _ _ _
                {
                    // Slot 0 would hold the leading zero of a six-digit number such as 250000, so
                    // it is hidden while slots 1 to 6 show 2,5,0,0,0,0.
                    this.mImgNumber[0].setVisible(false);
                    this.mImgNumber[1].spriteName = "" + digits[1]; // le
                    this.mImgNumber[2].spriteName = "" + digits[2];
                    this.mImgNumber[3].spriteName = "" + digits[3];
                    this.mImgNumber[4].spriteName = "" + digits[4];
                    this.mImgNumber[5].spriteName = "" + digits[5];
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] > 0) // 3 _ _ _ _
                {
                    this.mImgNumber[0].setVisible(false);
                    this.mImgNumber[1].setVisible(false);
                    this.mImgNumber[2].spriteName = "" + digits[2]; // le
                    this.mImgNumber[3].spriteName = "" + digits[3];
                    this.mImgNumber[4].spriteName = "" + digits[4];
                    this.mImgNumber[5].spriteName = "" + digits[5];
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] > 0) // 4 _ _ _
                {
                    this.mImgNumber[0].setVisible(false);
                    this.mImgNumber[1].setVisible(false);
                    this.mImgNumber[2].setVisible(false);
                    this.mImgNumber[3].spriteName = "" + digits[3]; // le
                    this.mImgNumber[4].spriteName = "" + digits[4];
                    this.mImgNumber[5].spriteName = "" + digits[5];
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] == 0 && digits[4] > 0) // 5 _ _
                {
                    this.mImgNumber[0].setVisible(false);
                    this.mImgNumber[1].setVisible(false);
                    this.mImgNumber[2].setVisible(false);
                    this.mImgNumber[3].setVisible(false);
                    this.mImgNumber[4].spriteName = "" + digits[4]; // le
                    this.mImgNumber[5].spriteName = "" + digits[5];
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] == 0 && digits[4] == 0 && digits[5] > 0) // 6 _
                {
                    this.mImgNumber[0].setVisible(false);
                    this.mImgNumber[1].setVisible(false);
                    this.mImgNumber[2].setVisible(false);
                    this.mImgNumber[3].setVisible(false);
                    this.mImgNumber[4].setVisible(false);
                    this.mImgNumber[5].spriteName = "" + digits[5]; // le
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
                else if (digits[0] == 0 && digits[1] == 0 && digits[2] == 0 && digits[3] == 0 && digits[4] == 0 && digits[5] == 0 && digits[6] >= 0) // 7
                {
                    this.mImgNumber[0].setVisible(false);
                    this.mImgNumber[1].setVisible(false);
                    this.mImgNumber[2].setVisible(false);
                    this.mImgNumber[3].setVisible(false);
                    this.mImgNumber[4].setVisible(false);
                    this.mImgNumber[5].setVisible(false);
                    this.mImgNumber[6].spriteName = "" + digits[6]; // ri
                }
            }
        }
    }

    private Color _mColor;
    public Color mColor
    {
        get
        {
            return this._mColor;
        }
        set
        {
            this._mColor = value;
            // The tint goes to every slot, visible or not, so a slot that a later value turns back
            // on already carries the colour.
            foreach (NvUIImage img in this.mImgNumber)
            {
                img.spriteColor = this._mColor;
            }
        }
    }

    /// <summary>
    /// Digit slots from left to right; the mNumber setter addresses slots 0 to 6, so the list needs
    /// at least seven entries.
    /// </summary>
    public List<NvUIImage> mImgNumber;
    public ANCHOR pivot;

    /// <summary>
    /// A node with an NvUIBase component is switched through its own setVisible and the method
    /// returns true. Any other node has its collider enabled or disabled and its game object
    /// activated or deactivated, and the method returns false.
    /// </summary>
    bool setVisibleCallback(Transform tr, System.Object args)
    {
        bool v = (bool)args;
        NvUIBase ui = tr.GetComponent<NvUIBase>();
        if (ui != null)
        {
            ui.setVisible(v);
            return true;
        }
        else
        {
            if (tr.collider != null)
                tr.collider.enabled = v;
            tr.gameObject.active = v;
            return false;
        }
    }
    /// <summary>
    /// Runs the base visibility change first, then hands the flag to each widget that
    /// Utility.enumWidgets visits under this transform, through setVisibleCallback.
    /// </summary>
    public override void setVisible(bool flag)
    {
        base.setVisible(flag);
        Utility.enumWidgets(transform, setVisibleCallback, flag);
    }
}
