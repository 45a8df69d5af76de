/*
 * Shows one reward amount as an icon plus a label. Callers store the amount with SetNum and then
 * call Apply. Apply hides both widgets for zero; otherwise it sets the sprite and a fixed scale
 * and builds the label from a localized prefix chosen by m_Type, followed by the number.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CommonRewardItem
{
	public enum CommonRewardType
	{
		EXP = 0,
		GLOD = 1,
		MCOIN = 2,
		MATURITY = 3,
	}
	
	public UILabel m_Lab;
	public UISprite m_Coin;
	public CommonRewardType m_Type;
	
	private int m_num = 0;
	
	[HideInInspector]
	public string m_TypeName = string.Empty;
	public string m_SpriteName = string.Empty;
	
	public CommonRewardItem()
	{
		
	}
	
	public void SetNum(int newnum)
	{
		m_num = newnum;
	}
	
	public void Apply()
	{
		if(m_num != 0)
		{
			m_Coin.gameObject.active = true;
			m_Lab.gameObject.active = true;
			m_Coin.spriteName = m_SpriteName;
			m_Coin.transform.localScale = new Vector3(30f, 30f, 0f);
			
			SetItemName();
			
			// For a negative amount any '+' is removed from the prefix, so the number's own minus
			// sign stands alone.
			if(m_num < 0)
			{
				m_Lab.text = m_TypeName.Replace("+", string.Empty) + m_num;
			}
			else
			{
				m_Lab.text = m_TypeName + m_num;
			}
		}
		else
		{
			m_Lab.gameObject.active = false;
			m_Coin.gameObject.active = false;
		}
	}
	
	private void SetItemName()
	{
		NvLocalizationManager locmanager = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
		
		if(m_Type == CommonRewardType.EXP)
		{
			m_TypeName = locmanager.GetValue("ExpAdd");
		}
		
		if(m_Type == CommonRewardType.GLOD)
		{
			m_TypeName = locmanager.GetValue("GoldAdd");
		}
		
		if(m_Type == CommonRewardType.MCOIN)
		{
			m_TypeName = locmanager.GetValue("MCoinAdd");
		}
		
		if(m_Type == CommonRewardType.MATURITY)
		{
			m_TypeName = locmanager.GetValue("MaturityAdd");
		}
	}
}
