/*
 * Holds a skill icon widget and its sprite name. SetRes only stores the name, and ApplySkillIcon
 * then shows the icon with that sprite, or hides it when the name is empty.
 */
using System;
using LitJson;
using MobageUnity;
using UnityEngine;
using Object=UnityEngine.Object;
using Random=UnityEngine.Random;

[System.Serializable]
public class SkillGroup
{
    public UISprite m_Icon;
    private string m_IconRes = string.Empty;
	
	public SkillGroup()
	{
		
	}
	
	public string GetRes()
	{
		return m_IconRes;
	}
	
	public void SetRes(string iconres)
	{
		m_IconRes = iconres;
	}
	
	public void ApplySkillIcon()
	{
		if(m_IconRes != string.Empty)
		{
			m_Icon.gameObject.SetActiveRecursively(true);
			m_Icon.spriteName = m_IconRes;
		}
		else
		{
			m_Icon.gameObject.SetActiveRecursively(false);
		}

	}
}
