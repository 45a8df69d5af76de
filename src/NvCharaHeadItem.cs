/// <summary>
/// A character's head in the heads list: portrait, school, stars, and the mark of a character in
/// the team; the mask dims every head but the selected one.
/// </summary>
public class NvCharaHeadItem : NvUIListItemBase
{
    public NvUIImage mMaskIcon;
    public NvUIImage mHead;
    public NvUIImage mSchool;
    public NvUILabel mStar;
    public NvUIImage mOnTeam;
    public int mCharaID;

    public void SetStar(int star, int exp, int expMax)
    {
        mStar.text = new string('*', star) + " " + exp + "/" + expMax;
    }

    public void SetHeadSprite(string portrait, string schoolSprite)
    {
        mHead.spriteName = portrait;
        mSchool.spriteName = schoolSprite;
    }

    public void SetOnTeamVisible(bool visible)
    {
        mOnTeam.setVisible(visible);
    }
}
