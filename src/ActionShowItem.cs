/*
 * Holds one battle actor's display data for the battle HUD: name, level, rank, side, school and a
 * three-entry skill queue with the selected skill's index. Its getters turn rank into a
 * colour-code prefix for the name and level text, and map school to one of two sprite names.
 */
using System;
using LitJson;
using MobageUnity;
using UnityEngine;
using Object=UnityEngine.Object;
using Random=UnityEngine.Random;

public class ActionShowItem
{
	public string name = string.Empty;
	public int Lv = 0;
	public int school = 1;
	public int rank = 0;
	
	public int sideindex = 0;
	
	public int m_SkillIndex = -1;
	/// <summary>
	/// The constructor fills all three slots with empty, non-successful entries. m_SkillIndex stays
	/// -1 until it is set, and readers index this array with it directly.
	/// </summary>
	public SkillQueueItem[] m_SkillQueueItemList = new SkillQueueItem[3];
	
	public ActionShowItem()
	{
		for(int i = 0;i < 3;i++)
		{
			m_SkillQueueItemList[i] = new SkillQueueItem(string.Empty, false);
		}

	}
	
	/// <summary>
	/// 获得显示的名字色文本
	/// </summary>
	/// <returns>
	/// The show name text.
	/// </returns>
	public string GetShowNameText()
	{
		string headnum = Utility.RankBattleColorCode(rank);
		string NamePrintText = headnum + name;
		
		return NamePrintText;
	}
	
	/// <summary>
	/// 获得显示的等级色文本
	/// </summary>
	/// <returns>
	/// The show lv text.
	/// </returns>
	public string GetShowLvText() 
	{		
		string headnum = Utility.RankBattleColorCode(rank);
		
		NvLocalizationManager locmanager = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
		string lvtext = locmanager.GetValue("BattelHudLv");
		
		string NamePrintText = headnum + lvtext + Lv;
		
		return NamePrintText;
	}
	
	public string GetSchoolTypeSpriteName()
	{
		// Schools 1, 2 and 6 share the first sprite, and any other value gets the second.
		if(school ==1 || school == 2 || school ==6 )
		{
			return "wp_lz_wh_21";
		}
		else
		{
			return "wp_fx_wh_41";
		}

	}
}
