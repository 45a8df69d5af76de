/*
 * Fills a character portrait card from either a player's character data or a forming character. It
 * sets up to two attribute icons with values, the level, the exp bar, a rank-coloured name, the
 * rank sprite and a four-piece frame chosen by school. Each SetAttr overload calls the private
 * SetRank and SetSchool after filling the widgets. A focus-attribute table is loaded once from a
 * JSON text resource and shared by all instances through static fields. That table is read only by
 * SetFocusedAttr.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NvCardPetProtrait:NvUIBase
{
	/// <summary>
	/// Indexed by EFramePos: 0 top, 1 left, 2 right, 3 bottom.
	/// </summary>
	public NvUIImage[] mFrames = new NvUIImage[4];
	private enum EFramePos
	{
		eFrame_Top,
		eFrame_Left,
		eFrame_Right,
		eFrame_Bottom,
		_Number_
	}
	public NvUINumLabel mAttr1;
	public NvUINumLabel mAttr2;
	public NvUIImage mAttr1Bg;
	public NvUIImage mAttr2Bg;
	public NvUIImage[] mStaticAttr = new NvUIImage[2];
	public NvUINumLabel mAvatarLV;
	public NvUILabel mAvatarName;
	public NvUIImage mAvatarRank;
	public NvUIProgressBar mPtsBar;
	public NvPlayerData.NvCharaBaseData mData;
	
	/// <summary>
	/// Array view of mAttr1 and mAttr2, filled in AwakeImpl, so the SetAttr loops can address the
	/// two value labels by slot index.
	/// </summary>
	private NvUINumLabel[] mAttrs = new NvUINumLabel[2];
    /// <summary>
    /// Maps a school number, as a string key, to a string of digit flags, one per attribute slot.
    /// It is loaded once and shared by every portrait.
    /// </summary>
    private static Dictionary<string, string> s_FocusAttrBin = null;
    private static bool m_loaded = false;
    /// <summary>
    /// RGB (1, 240/255, 0), used to tint the value of a focused attribute.
    /// </summary>
    private static Color sFocusedColor = new Color(1.0f, 240.0f/255.0f, 0.0f, 1.0f);
     
    protected override void AwakeImpl()
    {
        base.AwakeImpl();
        mAttrs[0] = mAttr1;
        mAttrs[1] = mAttr2;
    }
	
	/// <summary>
	/// Returns true once an NvUIBase has handled visibility, and skips the other steps. Otherwise
	/// it toggles the collider, enables the UIPanel (and refreshes it when shown), sets the
	/// GameObject active state, and returns false.
	/// </summary>
	bool setVisibleCallback  ( Transform tr ,object args)
	{
		
		
		NvUIBase uviBase = tr.GetComponent<NvUIBase>();
		if( uviBase != null ){
			uviBase.setVisible((bool)args);
			return true;
		}
		
		if( tr.collider !=null ){
			tr.collider.enabled = (bool)args;
		}
		
		UIPanel uip = tr.GetComponent<UIPanel>();
		if(uip != null){
			bool visible = (bool)args;
			uip.enabled = visible;
			if( visible ){
				uip.Refresh();
			}
		}

		
		tr.gameObject.active = (bool)args;
		return false;
	}
	
	/// <summary>
	/// Expects every widget reference, including all four frames and both static attribute icons,
	/// to be assigned. A null entry here throws.
	/// </summary>
	public override void setVisible(bool flag)
	{
		foreach( NvUIImage fr in mFrames ){
			fr.setVisible(flag);
		}

		mAttr1.setVisible(flag);
		mAttr2.setVisible(flag);
		mAttr1Bg.setVisible(flag);
		mAttr2Bg.setVisible(flag);
		mAvatarLV.setVisible(flag);
		mAvatarName.setVisible(flag);
		mAvatarRank.setVisible(flag);
		for( int i = 0 ; i < mStaticAttr.Length ; i++ ){
			mStaticAttr[i].setVisible(flag);
		}
		mPtsBar.setVisible(flag);
		
		
	}
	
	public void SetAttr(NvPlayer player, NvPlayerData.NvCharaBaseData data, string playerName = null)
	{
		if(player != null && data != null)
		{
            // m_loaded is set before the load, so the resource is tried only once per run, even if
            // the load or the parse throws.
            if (!m_loaded)
            {
                m_loaded = true;
                TextAsset t = Resources.Load("TXT/UserData/FocusAttr") as TextAsset;
                s_FocusAttrBin = JsonMapper.ToObject<Dictionary<string, string>>(t.text);
            }
			// attr
			Dictionary<string , int > dic = NvGlobalFunc.GetPetAttrResNameForPet(data);
			// With two or more entries, slots are filled in dictionary enumeration order. Entries
			// beyond mStaticAttr.Length are skipped, and a null icon slot is passed over without
			// advancing i. An empty dictionary matches neither branch and leaves the attribute
			// widgets as they were.
			if( dic.Count > 1 ){
				int i = 0;
				foreach( KeyValuePair<string,int> sprName in dic)
				{
					if( i < mStaticAttr.Length && mStaticAttr[i] != null ){
						mStaticAttr[i].setVisible(true);
						mAttrs[i].setVisible( true );
						mStaticAttr[i].spriteName = sprName.Key;
						mAttrs[i].Value = sprName.Value;
						++i;
					}
				}
				mAttr1Bg.setVisible(true);
				mAttr2Bg.setVisible(true);
			}else if(dic.Count == 1){
				foreach( KeyValuePair<string,int> sprName in dic)
				{
					mStaticAttr[1].spriteName = sprName.Key;
					mAttrs[1].Value = sprName.Value;
					mAttr2Bg.setVisible(true);
				}
				mStaticAttr[0].setVisible(false);
				mAttrs[0].setVisible(false);
				mAttr1Bg.setVisible(false);
			}
			                
			// level
			mAvatarLV.Value = data.GetLv();

			// badget
            mPtsBar.MaxValue = data.max_exp;
			mPtsBar.Value = data.exp;

			// id
			mAvatarName.text =  Utility.Rank2ColorCode( data.rank ) + data.charaName;
			
			Utility.DebugLogWarning("==>chr.name: " + data.charaName + " data.rank: " + data.rank);
			// rank
			SetRank( data.rank );
			
			
			// school
			SetSchool(data.school);
			
			// Only this overload stores the data; the forming-character overload leaves mData
			// unchanged.
			mData = data;
			
		}
	}
	
	/// <summary>
	/// Mirrors the player overload but reads from a forming character. After filling, it hides the
	/// icons of unused slots, and it does not record mData.
	/// </summary>
	public void SetAttr(NvFormingProxy.FormingCharacter chr)
	{
		if(chr != null)
		{
            if (!m_loaded)
            {
                m_loaded = true;
                TextAsset t = Resources.Load("TXT/UserData/FocusAttr") as TextAsset;
                s_FocusAttrBin = JsonMapper.ToObject<Dictionary<string, string>>(t.text);
            }
			// attr
			Dictionary<string , int > dic = NvGlobalFunc.GetPetAttrResNameForPet(chr);
			if( dic.Count > 1 ){
				int i = 0;
				foreach( KeyValuePair<string,int> sprName in dic)
				{
					if( i < mStaticAttr.Length && mStaticAttr[i] != null  ){
						mStaticAttr[i].setVisible(true);
						mAttrs[i].setVisible( true );
						mStaticAttr[i].spriteName = sprName.Key;
						mAttrs[i].Value = sprName.Value;
						++i;
					}
				}
				mAttr1Bg.setVisible(true);
				
				// Unlike the other overload, unused slots are hidden here.
				while( i < mStaticAttr.Length ){
					mStaticAttr[i].setVisible(false);
					++i;
				}
				
			}else if(dic.Count == 1){
				foreach( KeyValuePair<string,int> sprName in dic)
				{
					mStaticAttr[1].spriteName = sprName.Key;
					mAttrs[1].Value = sprName.Value;
					
					mAttr2Bg.setVisible(true);
				}
				mStaticAttr[0].setVisible(false);
				mAttr1.setVisible(false);
				mAttr1Bg.setVisible(false);
			}
			
			
			// level
			mAvatarLV.Value = chr.characterLv;
			// badget
			mPtsBar.MaxValue = chr.max_exp;
			mPtsBar.Value = chr.exp;

			// id
			mAvatarName.text = Utility.Rank2ColorCode( chr.rank ) + chr.name;

			// rank
			SetRank( chr.rank );

			// school
			SetSchool(chr.school);

		}
	}
	
	/// <summary>
	/// Ranks 0 to 5 pick a sprite; any other value leaves the current rank sprite in place.
	/// </summary>
	private void SetRank(int rank)
	{
		switch(rank)
		{
		case 0:
			mAvatarRank.spriteName = "lower";	//M
			break;
		case 1:
			mAvatarRank.spriteName = "middle";	//L
			break;
		case 2:
			mAvatarRank.spriteName = "up";	//LL
			break;
		case 3:
			mAvatarRank.spriteName = "land"; 	//5L
			break;
		case 4:
			mAvatarRank.spriteName = "sky";  	//LLL
			break;
		case 5:
			mAvatarRank.spriteName = "ying";
			break;
		}
	}
	
	/// <summary>
	/// Builds frame sprite names as base + "_top"/"_left"/"_right"/"_bottom". For example, school 2
	/// gives "shark_big_top". A school above 100 always uses "a_big". An unmatched school leaves
	/// the frames unchanged.
	/// </summary>
	private void SetSchool(int school)
	{
		string spriteBaseName = string.Empty;
		
		switch( school )
		{
		case 1:
			spriteBaseName = "crow_big";
			break;
		case 2:
			spriteBaseName = "shark_big";
			break;
		case 3:
			spriteBaseName = "lizard_big";
			break;
		case 4:
			spriteBaseName = "fox_big";
			break;
		case 5:
			spriteBaseName = "butterfly_big";
			break;
		case 6:
			spriteBaseName = "bear_big";;
			break;
		case 8: //盐
			spriteBaseName = "ye_big";
			break;
		}
		
		if( school > 100 )
			spriteBaseName = "a_big";
		
		if( spriteBaseName != string.Empty){                
			mFrames[(int)EFramePos.eFrame_Top].spriteName = spriteBaseName + "_top";
			mFrames[(int)EFramePos.eFrame_Left].spriteName = spriteBaseName + "_left";
			mFrames[(int)EFramePos.eFrame_Right].spriteName = spriteBaseName + "_right";
			mFrames[(int)EFramePos.eFrame_Bottom].spriteName = spriteBaseName + "_bottom";
		}
	}
    
    /// <summary>
    /// Each character of the table entry drives the attribute slot at the same index. For "10",
    /// slot 0 gets the focused colour and slot 1 turns white. Schools missing from the table change
    /// nothing.
    /// </summary>
    private void SetFocusedAttr(int school)
    {
        if (s_FocusAttrBin != null && s_FocusAttrBin.ContainsKey(school.ToString()))
        {
            string attr = s_FocusAttrBin[school.ToString()];
            for (int i = 0; i < attr.Length; ++i)
            {
                char c = attr[i];
                if (c > '0')
                {
                    mAttrs[i].NumColor = sFocusedColor;
                }
                else
                {
                    mAttrs[i].NumColor = Color.white;
                }
            }
        }
    }
}
