/*
 * Fills a character detail panel from a FormingCharacter: experience, level, seal power points,
 * name, quality, optional school and stars. Each value is preceded by a color tag built from
 * mTextColor, so the localized caption before it keeps its own color while the value takes the
 * configured one. setVisible passes visibility to every child widget through Utility.enumWidgets.
 */
using UnityEngine;

public class NvUILineageDesc : NvUIBase
{
    public NvUILabel mLabelName;
    public NvUILabel mLabelQuality;
    public NvUILabel mLabelSchool;    //可选
    public NvUILabel mLabelExp;
    public NvUILabel mLabelLevel;
    public NvUILabel mLabelSealPower;
    public NvCharaStarGroup m_StartGroup;
    public UnityEngine.Color mTextColor = UnityEngine.Color.white;

    /// <summary>
    /// Builds a tag such as "[ffffff]" from mTextColor. Each channel is scaled to 0–255, truncated
    /// and padded to two lowercase hex digits, so r = 0.5 gives 127.5 → 127 → "7f", and r = 0.04
    /// gives 10 → "a" → "0a".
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
    /// A child with an NvUIBase handles its own visibility and the callback returns true. Any other
    /// child has its collider and GameObject switched directly and returns false.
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
        NvLocalizationManager man = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;

        string cnvText = ConvertColor2Text;

        mLabelExp.text = man.GetValue("ExpValue") + cnvText + chr.exp.ToString();
        mLabelLevel.text = man.GetValue("Level") + cnvText + chr.characterLv.ToString();
        // With pts 10 and max_pts 10 this becomes the tag plus "10/10", and then the full hint is
        // appended. PtsIsFull1 is picked only when the caller asks for the extra hint.
        string ptsString = cnvText + chr.pts.ToString() + "/" + chr.max_pts.ToString();
        if (chr.pts >= chr.max_pts)
        {
            if (extraHintsWhenPtsIsFull)
            {
                ptsString += man.GetValue("PtsIsFull1");
            }
            else
            {
                ptsString += man.GetValue("PtsIsFull");
            }
        }
        
        mLabelSealPower.text = man.GetValue("SealPower") + ptsString;

        // The name is colored by rank, not by mTextColor.
        mLabelName.text = Utility.Rank2ColorCode(chr.rank) + chr.name;

        NvLocalizationManager locMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;

        if (mLabelSchool != null)
        {
            mLabelSchool.text = cnvText + locMgr.GetValue(Utility.School2LocKey(chr.school));
        }
        mLabelQuality.text = cnvText + locMgr.GetValue(Utility.Rank2LocKey(chr.rank));
        if (m_StartGroup != null)
        {
            m_StartGroup.SetStar(chr.starNum,chr.star_exp,chr.star_exp_max);
        }
        
    }
}
