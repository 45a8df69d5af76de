/// <summary>
/// Shows a pet's portrait, school frame, rank badge and attribute labels after the pet is advanced;
/// a null pet leaves the panel unchanged. Attribute labels are filled in the order GetPetAttrsList
/// yields them, each as the attribute name directly followed by its value with no color tag, and
/// labels beyond the list are emptied. OnClose hides the panel, and setVisible passes visibility to
/// each child widget.
/// </summary>
public class NvUIPetAdvanceSuccess : NvUIBase
{
    public NvUIImage            mImgProtraitTo;
    public NvUIImage            mImgProtraitFrameTo;
    public NvUIImage            mImgProtraitRankTo;
    public NvUILabel[]          mLabelAttr;
    public NvUILabel            mLblSkill;
    
    private bool mInited = false;

    private bool setVisibleCallback(UnityEngine.Transform tr, object args)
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

    public void Play(NvFormingProxy.FormingCharacter toChr)
    {
        if (toChr != null)
        {
            // Init runs on the first Play only, and its body is empty.
            if (!mInited)
            {
                mInited = true;
                Init();
            }

            mImgProtraitTo.spriteName = toChr.protraitName;
            mImgProtraitFrameTo.spriteName = Utility.School2SpriteName(toChr.school);
            mImgProtraitRankTo.spriteName = Utility.Rank2SpriteName(toChr.rank);

            // An empty label array skips the attribute lookup entirely.
            if (mLabelAttr.Length > 0)
            {
                var attrList = NvGlobalFunc.GetPetAttrsList(toChr, true);
                int idx = 0;
                // Labels that are null are skipped and the attribute is not shown.
                foreach (var attr in attrList.Values)
                {
                    if (idx < mLabelAttr.Length && mLabelAttr[idx] != null)
                    {
                        mLabelAttr[idx].text = attr.attrname + attr.attrvalue;
                    }
                    idx++;
                }

                // Clears labels left over from a pet that had more attributes.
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

    private void Init()
    {
    }

    public void OnClose()
    {
        setVisible(false);
    }
}
