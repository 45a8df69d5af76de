/*
 * Applies the inspector-set raid type to an area dialog by selecting that type's tab; MULTI and
 * UNION also open the boss list, and a null dialog does nothing.
 */
using UnityEngine;

//说明：战场Boss系统
public class NvRaidBossSystem : MonoBehaviour
{	
	public RaidBossType raidBossType;

	public void UpdateRaidModel(NvUIRaidAreaDlg dlg)
	{
		if(dlg!= null)
		{
			switch(raidBossType)
			{
				case RaidBossType.NORMAL:
					dlg.OnClickNormal();
					break;
				case RaidBossType.MULTI:
					dlg.OnClickMulti();
					dlg.OnBossList();
					break;
				case RaidBossType.UNION:
					dlg.OnClickUnion();
					dlg.OnBossList();
					break;

			}
		}

	}
	
}
