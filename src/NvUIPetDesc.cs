/*
 * Shows a pet's details: name colored by rank, school, level, seal power as exp over max_exp with
 * a full hint, and its attribute list. A null pet empties every label. Each label is checked for
 * null before use, so a panel may leave any of them unassigned, but mLabelAttr itself must be a
 * non-null array. Values take a color tag from mTextColor, which here is placed before the
 * localized caption as well.
 */
using UnityEngine;

/// <summary>
/// Pairs an attribute display name with its integer value; the name starts as an empty string
/// rather than null.
/// </summary>
public class NvPetAttrItem
{
    public string   attrname = string.Empty;
    public int      attrvalue;
}

public class NvUIPetDesc : NvUIBase
{
    public NvUILabel mLabelName;
    public NvUILabel mLabelType;
    public NvUILabel mLabelLevel;
    public NvUILabel mLabelSealPower;
    public NvUILabel[]  mLabelAttr;
    public NvUILabel mLabelSkill;
    public UnityEngine.Color mTextColor = UnityEngine.Color.white;

    /// <summary>
    /// Channels are scaled to 0–255, truncated and written as two lowercase hex digits, so white
    /// gives "[ffffff]".
    /// </summary>
    private string ConvertColor2Text
    {
        get
        {
            string text = "[";

            string redHex = System.Convert.ToString((int)(mTextColor.r*255), 16);
            if (redHex.Length == 1)
            {
                redHex = "0" + redHex;
            }
            string greenHex = System.Convert.ToString((int)(mTextColor.g*255), 16);
            if (greenHex.Length == 1)
            {
                greenHex = "0" + greenHex;
            }
            string blueHex = System.Convert.ToString((int)(mTextColor.b*255), 16);
            if (blueHex.Length == 1)
            {
                blueHex = "0" + blueHex;
            }

            text = text + redHex + greenHex + blueHex + "]";
            return text;
        }
    }

    /// <summary>
    /// A child with an NvUIBase is handed the call and returns true; any other child has its
    /// collider and GameObject toggled directly.
    /// </summary>
    private bool setVisibleCallback(Transform tr, object args)
    {
        bool flag = (bool)args;

        NvUIBase uib = tr.GetComponent<NvUIBase>();
        if (uib != null)
        {
            uib.setVisible(flag);
            return true;
        }

        if (tr.collider != null)
        {
            tr.collider.enabled = flag;
        }
        tr.gameObject.active = flag;
        return false;
    }

    public override void setVisible(bool flag)
    {
        base.setVisible(flag);
        Utility.enumWidgets(transform, new Utility.widgetCallback(setVisibleCallback), flag);
    }

    public void SetDesc(NvFormingProxy.FormingCharacter chr, bool extraHintsWhenPtsIsFull = false)
    {
        // mLabelSkill is neither cleared here nor set below.
        if (chr == null)
        {
            if (mLabelName != null)
            {
                mLabelName.text = string.Empty;
            }
            if (mLabelType != null)
            {
                mLabelType.text = string.Empty ;
            }
            if (mLabelLevel != null)
            {
                mLabelLevel.text = string.Empty ;
            }
            if (mLabelSealPower != null)
            {
                mLabelSealPower.text = string.Empty ;
            }
            for (int i = 0; i < mLabelAttr.Length; ++i)
            {
                if (mLabelAttr[i] != null)
                {
                    mLabelAttr[i].text = string.Empty;
                }
            }
            return;
        }

        NvLocalizationManager locMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;

        string cnvText = ConvertColor2Text;

        if (mLabelName != null)
        {
            mLabelName.text = Utility.Rank2ColorCode(chr.rank) + chr.name;
        }

        if (mLabelType != null)
        {
            mLabelType.text = cnvText + locMgr.GetValue(Utility.School2LocKey(chr.school));
        }

        if (mLabelLevel != null)
        {
            mLabelLevel.text = cnvText + locMgr.GetValue("Level") + chr.characterLv.ToString();
        }

        if (mLabelSealPower != null)
        {
            // A pet's seal power is its exp against max_exp. With exp 50 and max_exp 50, the text
            // is the tag, the caption, "50/50" and the full hint, which is PtsIsFull1 only when
            // the caller asks for it.
            string ptsString = chr.exp.ToString() + "/" + chr.max_exp.ToString();
            if (chr.exp >= chr.max_exp)
            {
                if (extraHintsWhenPtsIsFull)
                {
                    ptsString += locMgr.GetValue("PtsIsFull1");
                }
                else
                {
                    ptsString += locMgr.GetValue("PtsIsFull");
                }
            }
            mLabelSealPower.text = cnvText + locMgr.GetValue("SealPower") + ptsString;
        }

        if (mLabelAttr.Length > 0)
        {
            var attrList = NvGlobalFunc.GetPetAttrsList(chr, true);
            int idx;
            idx = 0;
            // Labels take attributes in the order the list yields them. Attributes beyond the
            // label count are counted but not shown, so idx can end above the count, and the
            // clearing loop then does nothing.
            foreach (var attr in attrList.Values)
            {
                if (idx < mLabelAttr.Length && mLabelAttr[idx] != null)
                {
                    mLabelAttr[idx].text = cnvText + attr.attrname + attr.attrvalue;
                }
                idx++;
            }
            
            // Clears the remaining labels, so a pet with fewer attributes leaves no stale text.
            for (; idx < mLabelAttr.Length; idx++)
            {
                if (mLabelAttr[idx] != null)
                {
                    mLabelAttr[idx].text = string.Empty;
                }
            }
        }
    }
}
