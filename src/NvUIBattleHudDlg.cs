/*
 * Battle HUD dialog that shows one acting unit on one of two sides: its name, level, school icon
 * and three-skill queue, with a highlight over the chosen skill. SetValues only stores the
 * ActionShowItem. The open effect then runs Apply, which shows that side's node, fills labels,
 * school sprite and skill icons, and hides the other side. OnDlgInit restarts the highlight blink
 * when the chosen skill succeeded and unhooks itself when the animation stops. The close effect
 * raises m_FucOverEfx, and with no item set both sides are blanked.
 */
using UnityEngine;
using LitJson;
using FormingCharacter = NvFormingProxy.FormingCharacter;

/// <summary>
/// 战时的面板显示
/// </summary>
public class NvUIBattleHudDlg : NvUIDialogBase
{
	ActionShowItem m_NameShowText = null;
	
	public UISprite[] m_DisableSprite = new UISprite[2];
	public UISprite[] m_HighLightSprite = new UISprite[2];
	public UILabel[] m_TeamNameLabs = new UILabel[2];
	public UILabel[] m_TeamLvLabs = new UILabel[2];
	
	/// <summary>
	/// Indices 0-2 belong to side 0 and 3-5 to side 1, matching sideindex*3 in UpdateSkill.
	/// </summary>
	public SkillGroup[] m_SkillIconGroup = new SkillGroup[6];
	public UISprite[] m_SchoolType = new UISprite[2];

	public GameObject[] m_SideNodePair = new GameObject[2];
	
	public delegate void FuncForCloseEfxOver();
	public event FuncForCloseEfxOver m_FucOverEfx;


	protected override void OnDlgCreate()
	{
	}
	
	protected override void OnDlgInit()
	{
		if(m_NameShowText != null)
		{
			// Requires m_SkillIndex to have been set to 0-2; the default -1 is not a valid index
			// into the queue.
			if(m_NameShowText.m_SkillQueueItemList[m_NameShowText.m_SkillIndex].m_IsUseSkillSucess == true)
			{
				NvAnimListenStop anietvent = m_HighLightSprite[m_NameShowText.sideindex].gameObject.GetComponent<NvAnimListenStop>();
				// The handler is subscribed before play so it runs when this blink stops. It
				// removes itself there, so each replay adds exactly one subscription.
				anietvent.evtAnimStop += OnHightLightAnimOver;
				m_HighLightSprite[m_NameShowText.sideindex].gameObject.animation.Stop();
				// Rewinding to time 0 after Stop makes the blink restart from its first frame.
				m_HighLightSprite[m_NameShowText.sideindex].gameObject.animation["battlehudhightnight_TwinklingAnim"].time = 0;
				m_HighLightSprite[m_NameShowText.sideindex].gameObject.animation.Play("battlehudhightnight_TwinklingAnim");
			}
			else
			{
				m_HighLightSprite[m_NameShowText.sideindex].gameObject.animation.Stop();
			}
		}
		else
		{
			Utility.DebugLogError("======> m_NameShowText == null!! b");
		}
	}
	
	private void OnHightLightAnimOver(string name,GameObject obj)
	{
		NvAnimListenStop anietvent = obj.GetComponent<NvAnimListenStop>();
		
		anietvent.evtAnimStop -= OnHightLightAnimOver;
		
		NvUIWidgetAnimColorChange colorchange = obj.GetComponent<NvUIWidgetAnimColorChange>();
		if(colorchange != null)
		{
			// Restores full alpha, keeping RGB, so the highlight stays fully visible once the
			// blink has ended.
			colorchange.m_WidgetColor	= new Color(	colorchange.m_WidgetColor.r, 
									 	colorchange.m_WidgetColor.g, 
									 	colorchange.m_WidgetColor.b, 
									 	1);
		}
	}
	
	protected override void OnDlgBeginEffect(EDialogEffect effect)
	{
		if(effect == NvUIDialogBase.EDialogEffect.eDE_OpenEffect)
		{
			Apply();
		}
	}
	
	protected override void OnDlgEndEffect(EDialogEffect effect)
	{
		if(effect == NvUIDialogBase.EDialogEffect.eDE_CloseEffect)
		{
			if(m_FucOverEfx != null)
				m_FucOverEfx();
		}
	}
	
	/// <summary>
	/// Order matters: OpenNode activates the side's node before labels and icons are written.
	/// CloseNode runs last so only the opposite side is hidden, or both when no item is set.
	/// </summary>
	protected void Apply()
	{
		ResetColor();
		OpenNode();
		UpdateTeamName();
		UpdateSchool();
		UpdateSkill();
		CloseNode(); 
	}
	
	private void ResetColor()
	{
		// Both highlights are reset to opaque and to their base scale of 60.7, whichever side is
		// active.
		NvUIWidgetAnimColorChange colorchange = m_HighLightSprite[0].GetComponent<NvUIWidgetAnimColorChange>();
		if(colorchange != null)
		{
			colorchange.m_WidgetColor	= new Color(	colorchange.m_WidgetColor.r, 
									 	colorchange.m_WidgetColor.g, 
									 	colorchange.m_WidgetColor.b, 
									 	1);

			colorchange.gameObject.transform.localScale = new Vector3(60.7f,60.7f,1f);
		}
		
		colorchange = m_HighLightSprite[1].GetComponent<NvUIWidgetAnimColorChange>();
		if(colorchange != null)
		{
			colorchange.m_WidgetColor	= new Color(	colorchange.m_WidgetColor.r, 
									 	colorchange.m_WidgetColor.g, 
									 	colorchange.m_WidgetColor.b, 
									 	1);

			colorchange.gameObject.transform.localScale = new Vector3(60.7f,60.7f,1f);
		}
		if(m_NameShowText != null)
			m_HighLightSprite[m_NameShowText.sideindex].gameObject.animation.Stop();
	}

	private void UpdateSchool()
	{
		if(m_NameShowText != null)
		{
			m_SchoolType[m_NameShowText.sideindex].spriteName = m_NameShowText.GetSchoolTypeSpriteName();
		}
	}
	
	private void OpenNode()
	{
		if(m_NameShowText != null)
		{
			m_SideNodePair[m_NameShowText.sideindex].SetActiveRecursively(true);
		}
	}
	
	private void CloseNode()
	{
		if(m_NameShowText != null)
		{
			// 1 - sideindex picks the opposite side, e.g. sideindex 1 hides node 0.
			m_SideNodePair[1- m_NameShowText.sideindex].SetActiveRecursively(false);
		}
		else
		{
			m_SideNodePair[0].SetActiveRecursively(false);
			m_SideNodePair[1].SetActiveRecursively(false);
		}
	}
	
	private void UpdateTeamName()
	{
	
		if(m_NameShowText != null)
		{
			m_TeamNameLabs[m_NameShowText.sideindex].text 	= m_NameShowText.GetShowNameText();

			m_TeamLvLabs[m_NameShowText.sideindex].text 	= m_NameShowText.GetShowLvText();
		}
		else
		{
			m_TeamNameLabs[0].text = string.Empty;
			m_TeamNameLabs[1].text = string.Empty;
			
			m_TeamLvLabs[0].text = string.Empty;
			m_TeamLvLabs[1].text = string.Empty;
		}
	}
	


	private void UpdateSkill()
	{		
		if(m_NameShowText != null)
		{
			// This is the selected skill's icon among the six, e.g. side 1 with m_SkillIndex 2
			// gives 1*3+2 = 5.
			int barindex = m_NameShowText.sideindex*3 + m_NameShowText.m_SkillIndex;

			// Only the active side's three groups are refilled, and i - sideindex*3 maps them back
			// to queue slots 0-2.
			for(int i=m_NameShowText.sideindex*3;i<m_NameShowText.sideindex*3+3; i++)
			{
				if(m_NameShowText.m_SkillQueueItemList[ i-(m_NameShowText.sideindex*3)] == null )
				{
					m_SkillIconGroup[i].SetRes(string.Empty);
				}
				else
				{
					m_SkillIconGroup[i].SetRes(m_NameShowText.m_SkillQueueItemList[ i-(m_NameShowText.sideindex*3)].m_IconRes);
				}
			}

			// All six are applied, so the other side's groups also show or hide from whatever
			// resource they already hold.
			for(int i =0;i<6;i++)
			{
				m_SkillIconGroup[i].ApplySkillIcon();
			}

			m_HighLightSprite[m_NameShowText.sideindex].gameObject.SetActiveRecursively(true);
			
			Vector3 highlighttarpos = m_SkillIconGroup[barindex].m_Icon.transform.position;
			
			// The highlight keeps its own z, so only its x and y follow the selected icon.
			m_HighLightSprite[m_NameShowText.sideindex].transform.position = new Vector3(highlighttarpos.x,highlighttarpos.y, 
				m_HighLightSprite[m_NameShowText.sideindex].transform.position.z);
			
			// The disable mark appears only when the selected skill did not succeed and its icon
			// slot actually has a resource.
			if(m_NameShowText.m_SkillQueueItemList[m_NameShowText.m_SkillIndex].m_IsUseSkillSucess == false
			&& m_SkillIconGroup[barindex].GetRes() != null
			&& m_SkillIconGroup[barindex].GetRes() != string.Empty)
			{
				m_DisableSprite[m_NameShowText.sideindex].gameObject.SetActiveRecursively(true);
			
				m_DisableSprite[m_NameShowText.sideindex].gameObject.transform.position = new Vector3(highlighttarpos.x,highlighttarpos.y, 
					m_DisableSprite[m_NameShowText.sideindex].gameObject.transform.position.z);
			}
			else
			{
				m_DisableSprite[m_NameShowText.sideindex].gameObject.SetActiveRecursively(false);
			}
		}
		else
		{

			m_HighLightSprite[0].gameObject.SetActiveRecursively(false);
			m_HighLightSprite[1].gameObject.SetActiveRecursively(false);
			
			for(int i =0;i<6;i++)
			{
				m_SkillIconGroup[i].SetRes(string.Empty);
				m_SkillIconGroup[i].ApplySkillIcon();
			}
		}
	}
	
	public void SetValues(ActionShowItem showlist)
	{
		// Only stores the item; the HUD is refreshed by Apply on the next open effect.
		m_NameShowText = showlist;
		
		if(m_NameShowText != null)
		{

		}
	}
	
	public void ClearUI()
	{
		// Clears the stored item and empties all six icons; labels and highlights are left as they
		// are until the next Apply.
		m_NameShowText = null;
		
		for(int i =0;i<6;i++)
		{
			m_SkillIconGroup[i].SetRes(string.Empty);
			m_SkillIconGroup[i].ApplySkillIcon();
		}
	}
}
