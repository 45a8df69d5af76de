/*
 * Shows one reward item as an icon and a "name+num" label. Apply does nothing without an icon
 * widget and hides both for zero. Otherwise it shows the label, and the icon only when a sprite
 * name is set.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RewardShowItem
{
	public UISprite m_Icon;
	public UILabel m_ShowItemLab;
	
	[HideInInspector]
	public int num = 0;
	[HideInInspector]
	public string name = string.Empty;
	[HideInInspector]
	public string m_ShowItemRes = string.Empty;
	
	public RewardShowItem()
	{
		
	}
	
	public void Apply()
	{
		if(m_Icon == null)
		{
			return;
		}
		
		if(num == 0)
		{
			m_Icon.gameObject.active = false;
			m_ShowItemLab.gameObject.active = false;
		}
		else
		{
			m_ShowItemLab.gameObject.active = true;
			
			if(m_ShowItemRes != string.Empty)
			{
				m_Icon.gameObject.active = true;
				m_Icon.spriteName = m_ShowItemRes;
			}
			
			m_ShowItemLab.text = name + "+" + num.ToString();
		}
	}
}
