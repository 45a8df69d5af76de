using UnityEngine;

/// <summary>
/// The front of a character's card on the avatar: name, level, stats, the owner and the owner's
/// guild, and the button to chat with the owner.
/// </summary>
public class NvCardProtrait : NvUIBase
{
    public NvUILabel mLblName;
    public NvUILabel mLblLevel;
    public NvUILabel mLblStats;
    public NvUILabel mLblOwner;
    public GameObject mCardBack;
    public GameObject playerChatBt;

    /// <summary>
    /// The card turns to its front.
    /// </summary>
    public void OnCardBackInit()
    {
        if (mCardBack != null)
        {
            mCardBack.SetActiveRecursively(false);
        }
    }

    public void SetAttr(NvPlayer player, NvPlayerData.NvCharaBaseData data, NvPlayerData.NvPetAttrData[] pets, CharaGuildInfo guild, string playerName = null)
    {
        if (player == null || data == null)
        {
            return;
        }
        mLblName.text = data.charaName;
        mLblLevel.text = "Lv " + data.GetLv();
        mLblStats.text = "HP " + data.hp + "  STR " + data.str + "  WIZ " + data.wiz + "  DEF " + data.def + "  DEX " + data.dex + "  RES " + data.res
            + "  FIRE " + data.fire + "  WATER " + data.water + "  AIR " + data.air + "  EARTH " + data.earth + "  THUNDER " + data.thunder;
        mLblOwner.text = (playerName ?? player.playerName) + (guild != null && !string.IsNullOrEmpty(guild.guild_name) ? " / " + guild.guild_name : string.Empty);
    }
}
