/// <summary>
/// A player proxy slot; its data members come with the screens that use it.
/// </summary>
public class NvFormingProxy : NvProxy
{
    /// <summary>
    /// A character or pet as a formation, a battle or a card shows it; the o_/t_ pairs are a
    /// stat before and after a lineage.
    /// </summary>
    public class FormingCharacter : NvPlayerData.NvStatData
    {
        public int charaType;
        public int characterId;
        public int characterLv;
        public int starNum;
        public int star_exp;
        public int star_exp_max;
        public int school;
        public int position;
        public int pts;
        public int rank;
        public int exp;
        public int max_exp;
        public int max_pts;
        public int single_max_pts;
        public int o_str, t_str, o_wiz, t_wiz, o_def, t_def, o_res, t_res, o_dex, t_dex;
        public int playerId;
        public int reg_date;
        public string name;
        public string description;
        public string protraitName;
    }
}
