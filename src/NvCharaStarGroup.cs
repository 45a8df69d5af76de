/// <summary>
/// A character's stars: the first star images are shown, the rest hidden, and the label tells the
/// progress towards the next star.
/// </summary>
public class NvCharaStarGroup : NvUIBase
{
    public NvUIImage[] mStars;
    public NvUILabel mStarExp;

    public void SetStar(int star, int exp, int expMax)
    {
        for (int i = 0; i < mStars.Length; i++)
        {
            mStars[i].setVisible(i < star);
        }
        mStarExp.text = exp + "/" + expMax;
    }
}
