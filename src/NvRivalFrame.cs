/*
 * Fills a rival list entry from a FriendBase record: player icon, colour-tagged name, level text
 * and rank number. The rank is tinted by comparing it with the viewing player's own rank. The
 * record is kept in data, which NvBestRivalFrame reads when it opens the detail scene, and
 * setVisible passes visibility to the widgets beneath this object.
 */
using UnityEngine;
using System;
using LitJson;

public class NvRivalFrame : NvUIBase
{
    public NvUIImage mCharaIcon;
    public NvUILabel mRivalName;
    public NvUILabel mRivalLevel;
    public NvImgNumber mRivalRank;
    public NvUIButton mBtnChallenge;

    public FriendBase data;

    //------------------------------------------------------------------------
    public void SetRivalInfo(FriendBase info, int playerRank = 0)
    {
        // init
        if (info == null)
        {
            // Leaves the previous record and the text already on screen untouched.
            return;
        }

        data = info;
        mCharaIcon.spriteName = Utility.GetPlayerIconSpriteName(info.school, info.gender);
        string rankColorTag = Utility.RankBattleColorCode(info.chara_rank);
        // The colour prefix chosen from chara_rank is paired with the trailing [-] around the
        // nickname.
        mRivalName.text = rankColorTag + info.nickname + "[-]";
        mRivalLevel.text = "Lv." + info.lv;
        mRivalRank.mNumber = info.rank;
        //high rival display red color
        if (playerRank != 0 && playerRank < info.rank)
        {
            mRivalRank.mColor = new Color(1.0f, 40.0f / 255.0f, 0.0f, 1.0f);
        }
        else
        {
            mRivalRank.mColor = Color.white;
        }
    }

    //------------------------------------------------------------------------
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
    public override void setVisible(bool flag)
    {
        base.setVisible(flag);
        Utility.enumWidgets(transform, setVisibleCallback, flag);
    }
}
