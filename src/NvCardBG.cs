/*
 * Swaps the card background sprite by rank tier and hides or shows it together with the card.
 */
using UnityEngine;

public class NvCardBG : NvUIBase {
	public NvUIImage mBG;
	public NvUIImage mBGLine;
	private NvAvatarBgColorChange mColorChange;
	
	readonly string[] spiritNames = { "BG_lv1", "BG_lv2", "BG_lv3" };
	
	
	public void SetRank(int rank)
	{
		// Two ranks share one tier: rank 3 gives 3/2 = 1, "BG_lv2"; rank 6 gives 3, clamped to 2.
		int i = Mathf.Clamp(rank/2,0, spiritNames.Length - 1);
		mBG.spriteName = spiritNames[i];
	}
	
	public override void setVisible (bool flag)
	{
		base.setVisible(flag);
		if( mBG != null ){
			mBG.setVisible( flag );
		}
		
	}
	
}
