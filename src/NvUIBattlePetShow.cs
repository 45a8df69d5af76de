/*
 * Dialog showing two rosters of characters, ours on the left and the other side's on the right.
 * Each roster has up to eight slots plus a description panel for the selected slot. SetPetList
 * stores the lists before init. OnDlgInit wires slot events, shows or hides each side, fills the
 * slots one frame later and slides both panels in. Each panel moves between position states by
 * TweenPosition; during a move the side's collider object is active, and the tween's finish
 * callback deactivates it. QuitShow slides both panels out, and the end of the left tween closes
 * the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NvUIBattlePetShow : NvUIDialogBase {
	
	public NvUIPetDesc mPetDescPanelLeft;
	public NvUIPetDesc mPetDescPanelRight;
	
	private NvCharaSlot mLastSelectedSlot1 = null;
	private NvCharaSlot mLastSelectedSlot2 = null;
	
	public GameObject leftObj;
	
	public GameObject rightObj;
	
	public BoxCollider[] m_Colliders;
	
	/// <summary>
	/// Left panel state s uses entry s, and right panel state s uses entry s+3.
	/// </summary>
	public Transform[] m_PanelPosList;
	
	public GameObject[] m_PanelNodes;
	
	private bool isQuit;
	
	private NvFormingProxy.FormingCharacter[] ourlist;
	private NvFormingProxy.FormingCharacter[] otherlist;
	public NvCharaSlot[] ourPetsOnField = new NvCharaSlot[8];
	public NvCharaSlot[] otherPetsOnField = new NvCharaSlot[8];


	/// <summary>
	/// Current position state of the left [0] and right [1] panels. State 0 is the start position,
	/// 1 is reached on open, and OnOurPet/OnOtherPet toggle between 1 and 2.
	/// </summary>
	private int[] m_CurState = new int[2]{0,0};
	
	private bool showOther = true;
	protected override void OnDlgInit ()
	{
		foreach(NvCharaSlot slot in ourPetsOnField)
		{
            slot.eventOnSelected += OnSlotSelect1;
		}
		
		foreach(NvCharaSlot slot in otherPetsOnField)
		{
            slot.eventOnSelected += OnSlotSelect2;
		}

        mPetDescPanelLeft.SetDesc(null, false);
        mPetDescPanelRight.SetDesc(null, false);
			
		if(ourlist != null && ourlist.Length > 0)
		{
			leftObj.SetActiveRecursively(true);
		}
		else
		{
			leftObj.SetActiveRecursively(false);
		}
		if(showOther && otherlist != null && otherlist.Length > 0)
		{
			rightObj.SetActiveRecursively(true);
		}
		else
		{
			rightObj.SetActiveRecursively(false);
		}
		
		// AsyncInit waits one frame, then fills the slots.
		StartCoroutine(AsyncInit());
		
		// Both panels are snapped to state 0 and m_CurState is set to match, so
		// MoveNodeToState(1,1) tweens both of them in.
		m_PanelNodes[0].transform.position = m_PanelPosList[0].position;
		m_PanelNodes[1].transform.position = m_PanelPosList[3].position;
		
		m_CurState[0] = 0;
		m_CurState[1] = 0;
		
		isQuit= false;
		
		MoveNodeToState(1,1);
		
	}
	
	private IEnumerator AsyncInit()
	{
		yield return 0;
		ApplyPetList();
	}
	
	private void MoveNodeToState(int lefttarstate,int righttarstate)
	{		
		// Default slide time is 0.5 s. Moves between states 1 and 3 use 0.03 s and play an enter
		// or quit sound. The value is not reset between sides, so a fast left move in a call also
		// makes the right move in that call fast.
		float viewtime = 0.5f;

		if(m_CurState[0] != lefttarstate)
		{
			if(m_CurState[0] == 1 && lefttarstate == 3)
			{
				viewtime = 0.03f;
				((NvSoundController)Singlton.getInstance("NvSoundController")).PlaySe("se_enter");
			}
			
			if(m_CurState[0] == 3 && lefttarstate == 1)
			{
				viewtime = 0.03f;
				((NvSoundController)Singlton.getInstance("NvSoundController")).PlaySe("se_quit");
			}
			
			
			TweenPosition t =TweenPosition.Begin(m_PanelNodes[0], viewtime, 
			                                     m_PanelPosList[lefttarstate].localPosition);
			
			t.style = UITweener.Style.Once;
			
			// When done, the tween calls OverMovePosAnimLeft on this object by name, which removes
			// the lock and, while quitting, closes the dialog.
			t.eventReceiver = this.gameObject;
			
			t.callWhenFinished = "OverMovePosAnimLeft";

			
			m_CurState[0] = lefttarstate;
			
			// The left collider object stays active for the duration of the tween.
			LockPetSide(0);
		}
		
		if(m_CurState[1] != righttarstate)
		{
			if(m_CurState[1] == 1 && righttarstate == 3)
			{
				viewtime = 0.03f;
				((NvSoundController)Singlton.getInstance("NvSoundController")).PlaySe("se_enter");
			}
			
			if(m_CurState[1] == 3 && righttarstate == 1)
			{
				viewtime = 0.03f;
				((NvSoundController)Singlton.getInstance("NvSoundController")).PlaySe("se_quit");
			}
			
			
			TweenPosition t =TweenPosition.Begin(m_PanelNodes[1], viewtime, 
			                                     m_PanelPosList[righttarstate+3].localPosition);
			t.style = UITweener.Style.Once;
			
			t.eventReceiver = this.gameObject;
			
			t.callWhenFinished = "OverMovePosAnimRight";
			
			m_CurState[1] = righttarstate;

			LockPetSide(1);
		}
	}
	
	private void OverMovePosAnimLeft()
	{
		UnLockPetSide(0);
		
		// Only the left tween's end closes the dialog, and a tween starts only when the target
		// state differs from the current one.
		if(isQuit == true)
		{
			closeDialog();
		}
	}
	
	private void OverMovePosAnimRight()
	{
		UnLockPetSide(1);
	}
	
	/// <summary>
	/// A side index at or past the array length activates every collider.
	/// </summary>
	private void LockPetSide(int side)
	{
		if(side <m_Colliders.Length)
		{
			m_Colliders[side].gameObject.SetActiveRecursively(true);
		}
		else
		{
			for(int i =0;i<m_Colliders.Length;i++)
			{
			   LockPetSide(i);
			}
		}
	}
	
	private void UnLockPetSide(int side)
	{
		if(side <m_Colliders.Length)
		{
			m_Colliders[side].gameObject.SetActiveRecursively(false);
		}
		else
		{
			for(int i =0;i<m_Colliders.Length;i++)
			{
			   UnLockPetSide(i);
			}
		}
	}
	
	public void QuitShow()
	{
		isQuit = true;

		// Moves both panels to state 0; completion of the left tween then closes the dialog.
		MoveNodeToState(0,0);
	}
	
	/// <summary>
	/// Must run before the dialog initialises, since OnDlgInit and ApplyPetList read these fields.
	/// </summary>
	public void SetPetList(NvFormingProxy.FormingCharacter[] mourlist, NvFormingProxy.FormingCharacter[] motherlist = null, bool mshowOther = true)
	{
		ourlist = mourlist;
		otherlist = motherlist;
		
		showOther = mshowOther;
	}
	
	public void ApplyPetList()
	{
		if(ourlist != null && ourlist.Length > 0)
		{
			for(int i = 0; i < ourPetsOnField.Length; i++)
			{
				// Slots beyond the list length, or with a null entry, are shown empty but left
				// selectable.
				if(i < ourlist.Length && ourlist[i] !=null)
				{
					ApplyFormingCharacterOffField(ourlist[i], ourPetsOnField[i]);
				}
				else
				{
					ourPetsOnField[i].Show((NvFormingProxy.FormingCharacter)null);
					ourPetsOnField[i].SlotAvailable = true;
					ourPetsOnField[i].ShowHighlightenBox(false);
				}
			}
			// The first slot, when it holds a character, starts selected and fills the left
			// description panel.
			if(ourPetsOnField[0] != null && ourPetsOnField[0].HasChara)
			{
				ourPetsOnField[0].ShowHighlightenBox(true);
				mPetDescPanelLeft.SetDesc(ourPetsOnField[0].mChara, false);
				mLastSelectedSlot1 = ourPetsOnField[0];
			}
		}
		
		// When showOther is false, the right slots are not touched at all.
		if(showOther)
		{
			if(otherlist != null && otherlist.Length > 0)
			{
				for(int i = 0; i < otherPetsOnField.Length; i++)
				{
					if(i < otherlist.Length && otherlist[i] !=null)
					{
						ApplyFormingCharacterOffField(otherlist[i], otherPetsOnField[i]);
					}
					else
					{
						otherPetsOnField[i].Show((NvFormingProxy.FormingCharacter)null);
						otherPetsOnField[i].SlotAvailable = true;
						otherPetsOnField[i].ShowHighlightenBox(false);
					}
				}
				if(otherPetsOnField[0] != null && otherPetsOnField[0].HasChara)
				{
					otherPetsOnField[0].ShowHighlightenBox(true);
					mPetDescPanelRight.SetDesc(otherPetsOnField[0].mChara, false);
					mLastSelectedSlot2 = otherPetsOnField[0];
				}
			}
		}

	}
	
    private void ApplyFormingCharacterOffField( NvFormingProxy.FormingCharacter chara, NvCharaSlot slot)
	{
        // A null character leaves the slot unchanged.
        if (chara != null)
        {
            slot.Show(chara);
            slot.SlotAvailable = true;
            slot.ShowHighlightenBox(false);
        }
	}
	
    private void OnSlotSelect1(object sender, object context) 
    {
        NvCharaSlot slot = sender as NvCharaSlot;
		
        // Clicks on unavailable or empty slots are ignored. Otherwise the highlight moves from the
        // previous slot to this one and its details go to the left panel.
        if (slot.SlotAvailable)
        {
            if (slot.HasChara)
            {
                if (mLastSelectedSlot1 != null)
                {
                    mLastSelectedSlot1.ShowHighlightenBox(false);
                }
                mLastSelectedSlot1 = slot;
                slot.ShowHighlightenBox(true);

               ((NvSoundController)Singlton.getInstance("NvSoundController")).PlaySe("se_choose");
                
                mPetDescPanelLeft.setVisible(true);
                mPetDescPanelLeft.SetDesc(slot.mChara, false);
            }
        }
    }
	
    private void OnSlotSelect2(object sender, object context) 
    {
        NvCharaSlot slot = sender as NvCharaSlot;
		
        // Same as OnSlotSelect1, but for the right roster, its last selection and the right
        // description panel.
        if (slot.SlotAvailable)
        {
            if (slot.HasChara)
            {
                if (mLastSelectedSlot2 != null)
                {
                    mLastSelectedSlot2.ShowHighlightenBox(false);
                }
                mLastSelectedSlot2 = slot;
                slot.ShowHighlightenBox(true);

                ((NvSoundController)Singlton.getInstance("NvSoundController")).PlaySe("se_choose");
                
                mPetDescPanelRight.setVisible(true);
                mPetDescPanelRight.SetDesc(slot.mChara, false);
            }
        }
    }
	
	
	/// <summary>
	/// Toggles the left panel between states 1 and 2; in any other state the call does nothing.
	/// </summary>
	void OnOurPet(object sender)
	{
		if(m_CurState[0] == 1)
		{
			MoveNodeToState(2,m_CurState[1]);
		}
		else if(m_CurState[0] == 2)
		{
			MoveNodeToState(1,m_CurState[1]);
		}
	}
	
	/// <summary>
	/// Toggles the right panel between states 1 and 2, leaving the left panel's state unchanged.
	/// </summary>
	void OnOtherPet(object sender)
	{
		if(m_CurState[1] == 1)
		{
			MoveNodeToState(m_CurState[0],2);
		}
		else if(m_CurState[1] == 2)
		{
			MoveNodeToState(m_CurState[0],1);
		}
	}
}
