/*
 * Serializable group of label references for the back of a card, so the whole set can be assigned
 * as one nested field in the Unity inspector. It holds references only and has no logic.
 */
using UnityEngine;

[System.Serializable]
public class NvCardBackAttr {
	public NvUILabel mPlayerName;
	public NvUINumLabel mPlayerLv;
	public NvUILabel mPlayerEXP;
	public NvUILabel mPlayerNextLvNeed;
	public NvUINumLabel mPlayerFire;
	public NvUINumLabel mPlayerWater;
	public NvUINumLabel mPlayerWind;
	public NvUINumLabel mPlayerEarth;
	public NvUINumLabel mPlayerThunder;
	public NvUILabel mPlayerSTR;
	public NvUILabel mPlayerWIZ;
	public NvUILabel mPlayerDEF;
	public NvUILabel mPlayerRES;
	public NvUILabel mPlayerDEX;
	public NvUILabel mPlayerTOP;
	public NvUILabel mPlayerTotalBlood;
	public NvUILabel mPlayerGetTime;
	
	public GameObject mCardBackOffset;
}
