/*
 * Shows another player's team inside a tab of an NvRivalSceneDialog: a list of character heads, an
 * avatar card, four equip slots and three craft slots with description panels. On open,
 * WaitForInit clears the panels, hooks the events and prepares the avatar view. lazyUpdateImpl
 * then polls until the owning dialog has character data and the avatar view is ready, copies that
 * data in and builds the head list. After two frames it selects the first head. Choosing a head
 * fills the card and the slots and locks the page until the avatar finishes loading. The two slot
 * handlers share the last-selected fields, so at most one equip or craft slot stays highlighted
 * and only one description panel is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections;

public class NvRivalSceneView : NvUIDialogTabPage
{
    public NvUIList mCharaheadList;
    public GameObject mCharaheadPrefab;
    public NvAvatarShow mAvatarShow;
    /// <summary>
    /// Slot i shows the entry keyed "i+1" in the selected character's equip dictionary, so keys "1"
    /// to "4" fill these four slots.
    /// </summary>
    public NvEquipDeployingSlot[] mEquipOnField = new NvEquipDeployingSlot[4];
    /// <summary>
    /// Slot i shows the entry keyed "i+1" in the craft dictionary, so only keys "1" to "3" are ever
    /// shown.
    /// </summary>
    public NvCraftDeployingSlot[] mCraftOnField = new NvCraftDeployingSlot[3];
    public NvEquipDescription mEquipDesc;
    public NvNinjutsuDescription mNinjutsuDescription;
    
    public static BattleHistoryRecord mRival = null;//其他玩家实例
    public static bool isCache = false;

    private bool m_inited;
    private NvSoundController mSoundController;
    private NvLocalizationManager mLocalMgr;
    private NvCursorManager mCursorManager;

    /// <summary>
    /// Copied from the owning dialog. An index into this list is what each head item stores as
    /// mCharaID, and index 0 is shown as the main role.
    /// </summary>
    private List<NvPlayerData.NvCharaAttrData> mCharaAttrList = new List<NvPlayerData.NvCharaAttrData>();
    /// <summary>
    /// Only pets whose position is above zero; the whole array is passed to the card every time a
    /// character is shown.
    /// </summary>
    private List<NvPlayerData.NvPetAttrData> mPetsOnField = new List<NvPlayerData.NvPetAttrData>();
    
    private bool isLoadAvatar = false;
    private bool m_selectDefaultOne;
    /// <summary>
    /// Stays -1 until BuildCharaHeadList resets it to 0; its atlas callback then adds one per head
    /// created.
    /// </summary>
    private int mOnTeamNumber = -1;

    private NvPlayer mCurrentPlayer;
    private NvCardProtrait mCardProtrait;
    private NvCardBG mCardBG;
    private CharaGuildInfo mGuildInfo;
    private int mCharaIndex;

    /// <summary>
    /// Together with mLastSelectedCraftDeployingSlot, holds the single highlighted slot; both
    /// handlers clear the other kind's entry.
    /// </summary>
    private NvEquipSlotBase mLastSelectedEquipDeployingSlot;
    private NvCraftSlotBase mLastSelectedCraftDeployingSlot;

    /// <summary>
    /// Merged lookup from the dialog, passed to both description panels when a slot is shown.
    /// </summary>
    private Dictionary<string, DictItem> Dict = new Dictionary<string, DictItem>();
    private Dictionary<string, Dictionary<string, CommonRes>> resource = new Dictionary<string, Dictionary<string, CommonRes>>();

    /// <summary>
    /// Only the most recently created head item is kept here, and that is the one OnDestroy
    /// destroys.
    /// </summary>
    private GameObject mCharaheadObj = null;
    private bool isCharaDataGet = false;

    //atlas
    private NvAtlasRecorder m_AtlasRecorder;
    private AtlasHoldTable m_AtlasTable;

    protected override void OnDlgCreate()
    {
        m_AtlasRecorder = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
        m_AtlasTable = Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable;
        mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
        mSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        mCursorManager = NvCursorManager.getInstance();
        // The page starts locked, which also disables the head list, until an avatar load calls
        // Unlock.
        Lock();
    }

    protected override void OnDlgInit()
    {
        base.OnDlgInit();
        WaitForInit();
    }

    private static Utility.InstCallBack nv;

    private void WaitForInit()
    {
        // Resetting isCharaDataGet makes lazyUpdateImpl copy the dialog's data again on each open.
        ClearDisplay();
        isCharaDataGet = false;
        // Avatar and list events are attached once per instance; repeating this on a reopen would
        // run the handlers twice per event.
        if (!m_inited)
        {
            m_inited = true;
            mAvatarShow.eventOnAvatarLoaded += OnAvatarLoaded;
            mCharaheadList.eventOnItemSelected += OnCharaItemSelected;
            mLocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        }

        foreach (var item in mEquipOnField)
        {
            // Removing before adding keeps exactly one subscription per slot, however many times
            // the page is initialised.
            item.eventOnSelected -= OnEquipSlotSelected;
            item.eventOnSelected += OnEquipSlotSelected;
        }
        foreach (var item in mCraftOnField)
        {
            item.eventOnSelected -= OnCraftSlotSelected;
            item.eventOnSelected += OnCraftSlotSelected;
        }
        

        mAvatarShow.setVisible(false);
        // The avatar view is created only once; lazyUpdateImpl waits for IsCreatOk before it loads
        // any data.
        if (!mAvatarShow.IsCreatOk())
        {
            mAvatarShow.CreateAvatarShow(delegate(Object obj)
            {
                Utility.DebugLogWarning("===>>>avatarcreated!!");
            });
        }

        Lock();
    }

    protected override void OnDlgClose()
    {
        isCharaDataGet = false;
        // When the dialog is not being destroyed, the avatar and the head list are cleared.
        // Clear(true) below runs in both cases.
        if(!DialogDie)
        {
            mAvatarShow.Clear(false);
            mCharaheadList.clearList();
        }
        OnDlgAfterClose();
    }

    public void OnDlgAfterClose()
    {
        mAvatarShow.Clear(true);
    }

    private NvRivalSceneDialog GetRivalSceneDialog()
    {
        NvRivalSceneDialog rivalSceneDiag = null;
        if (mTab.dialogOwner != null)
        {
            // An exact type match: the owner of a derived type gives null here.
            if( mTab.dialogOwner.GetType() == typeof(NvRivalSceneDialog))
            {
                rivalSceneDiag = mTab.dialogOwner as NvRivalSceneDialog;
            }
        }
        return rivalSceneDiag;
    }

    protected override void lazyUpdateImpl()
    {
        if (mCurrentPlayer == null)
        {
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
        }

        // All three must hold: data not yet copied, the dialog has at least one character, and the
        // avatar view exists. That guarantees mCharaAttrList[0] exists in
        // SetCharaListDataFromDlgCache.
        if(!isCharaDataGet
            && GetRivalSceneDialog().mCharaAttrList.Count > 0
            &&  mAvatarShow.IsCreatOk())
        {
            SetCharaListDataFromDlgCache();
            
            isCharaDataGet = true;
        }

        // Set by SetCharaListDataFromDlgCache and used only once, so the default selection starts
        // a single coroutine.
        if (m_selectDefaultOne)
        {
            m_selectDefaultOne = false;

            // 主角头像正确显示，现在只能采用这种等待效果。
            StartCoroutine("AsyncShowMainRole");
        }
    }

    private IEnumerator AsyncShowMainRole()
    {
        // Waits for two end-of-frame points before enabling the list and selecting its first item.
        for (int i = 0; i < 2 ; )
        {
            yield return new WaitForEndOfFrame();
            i++;
        }

        mCharaheadList.setEnable(true);
        mCharaheadList.selectItem(0);
    }

    public override void Lock()
    {
        base.Lock();
        // The head list is disabled together with the base lock, so no head can be picked while an
        // avatar is loading.
        mCharaheadList.setEnable(false);
    }

    public override void Unlock()
    {
        base.Unlock();
        mCharaheadList.setEnable(true);
    }

    private void SetCharaListDataFromDlgCache()
    {
        mCharaAttrList.Clear();
        mAvatarShow.setVisible(true);

        NvRivalSceneDialog dlg = GetRivalSceneDialog();
        
        foreach (var item in dlg.mCharaAttrList)
        {
            mCharaAttrList.Add(item);
        }

        mPetsOnField.Clear();

        foreach (var pet in dlg.mPetAttrList)
        {
            // Pets at position 0 or below are left out of the copy.
            if (pet.position > 0)
            {
                mPetsOnField.Add(pet);
            }
        }

        mGuildInfo = dlg.mGuildInfo;

        UpdateEquipDict_Res(dlg.mCharaDict, dlg.mCharaRes);

        BuildCharaHeadList();

        //没满6个上阵，不要拖动此面板。
        mCharaheadList.DraggableCameraEnable(mOnTeamNumber > 5 ? true : false);

        m_selectDefaultOne = true;
        // Shows entry 0 as the main role before any head is selected. The card portrait taken here
        // is then used on the next line.
        SetCharaAttr(mCharaAttrList[0], mGuildInfo, true);
        mCardProtrait.OnCardBackInit();
    }

    private void BuildCharaHeadList()
    {
        if (mCharaheadPrefab != null)
        {
            mOnTeamNumber = 0;

            NvAtlasRecorder atlasRecorder = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
            AtlasHoldTable atlasTable = Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable;
            // Head items are created only inside the callback, after the atlases that the head
            // prefab needs have been preloaded.
            string[] atlasArr = atlasRecorder.GetUINeedAtlas(mCharaheadPrefab.name);

            atlasTable.PreLoadAtlasTex(atlasArr,
                delegate()
                {
                    for (int ii = 0; ii < mCharaAttrList.Count; ii++)
                    {
                        // position == 0， 0 == 主角， 从1开始都是上阵角色
                        if (mCharaAttrList[ii].position == 0)
                        {
                            continue;
                        }
                        // mCharaID keeps the index ii into the full list. For a list with the main
                        // role at 0 and members at 1 and 2, two heads with IDs 1 and 2 are
                        // created.
                        NvCharaHeadItem item = mCharaheadList.createItem(mCharaheadPrefab) as NvCharaHeadItem;
                        mCharaheadObj = item.gameObject;
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100);
                        item.mCharaID = ii;
                        // Every head starts masked; selecting it removes the mask and puts the
                        // mask back on the previously selected head.
                        item.mMaskIcon.setVisible(true);
                        item.SetStar(mCharaAttrList[ii].star, mCharaAttrList[ii].star_exp, mCharaAttrList[ii].star_exp_max);
                        item.SetHeadSprite(mCharaAttrList[ii].charaPortrait, Utility.School2SpriteName(mCharaAttrList[ii].school));
                        mOnTeamNumber++;
                    }

                    mCharaheadList.resetListPosition();
                }
            );
        }
    }

    private void EmptyLastSelectedEquipDeployingSlot()
    {
        if (mLastSelectedEquipDeployingSlot != null)
        {
            mLastSelectedEquipDeployingSlot.ShowHighLightBox(false);
            mLastSelectedEquipDeployingSlot = null;
        }
    }

    private void EmptyLastSelectedCraftDeployingSlot()
    {
        if (mLastSelectedCraftDeployingSlot != null)
        {
            mLastSelectedCraftDeployingSlot.ShowHighLightBox(false);
            mLastSelectedCraftDeployingSlot = null;
        }
    }

    private void ClearDisplay()
    {
        mEquipDesc.ClearEquipDisplay();
        mNinjutsuDescription.ClearCraftDisplay();

        mEquipDesc.EquipDataVisible(false);
        mNinjutsuDescription.CraftDataVisible(false);

        EmptyLastSelectedCraftDeployingSlot();
        EmptyLastSelectedEquipDeployingSlot();
    }

    private void OnEquipSlotSelected(object sender, object context)
    {
        NvEquipSlotBase slot = sender as NvEquipSlotBase;

        // Picking an empty deploying slot hides both panels, drops any highlight and leaves
        // nothing selected.
        if (slot.GetComponent<NvEquipDeployingSlot>() != null
            && slot.mData == null)
        {
            ClearDisplay();
            return;
        }

        // First pick with nothing highlighted: switch to the equip panel.
        if (mLastSelectedCraftDeployingSlot == null 
            && mLastSelectedEquipDeployingSlot == null
            && slot.GetComponent<NvEquipDeployingSlot>() != null)
        {
            mNinjutsuDescription.CraftDataVisible(false);
            mEquipDesc.EquipDataVisible(true);
        }
        
        // Moving from a craft slot to an equip slot swaps the panels and removes the craft
        // highlight.
        if (mLastSelectedCraftDeployingSlot != null)
        {
            if (slot.GetComponent<NvEquipDeployingSlot>() != null)
            {
                mNinjutsuDescription.CraftDataVisible(false);
                mEquipDesc.EquipDataVisible(true);
            }

            mLastSelectedCraftDeployingSlot.ShowHighLightBox(false);
            mLastSelectedCraftDeployingSlot = null;
        }

        // Picking the same slot again keeps its highlight and reference; a different slot loses
        // its highlight.
        if (mLastSelectedEquipDeployingSlot != null && mLastSelectedEquipDeployingSlot != slot)
        {
            mLastSelectedEquipDeployingSlot.ShowHighLightBox(false);
            mLastSelectedEquipDeployingSlot = null;
        }

        // Only a slot with data gets the description, the highlight and the selection sound.
        if (slot.HasData && slot.mData != null) // 此处冗余判断
        {
            ApplyEquipDescription(slot.mData);
            mLastSelectedEquipDeployingSlot = slot;
            mLastSelectedEquipDeployingSlot.ShowHighLightBox(true);
            mSoundController.PlaySe("se_choose", false);
        }


    }

    private void OnCraftSlotSelected(object sender, object context)
    {
        NvCraftSlotBase slot = sender as NvCraftSlotBase;

        // Mirrors OnEquipSlotSelected, with the craft and equip roles swapped.
        if (slot.GetComponent<NvCraftDeployingSlot>() != null
            && slot.mData == null)
        {
            ClearDisplay();
            return;
        }

        if (mLastSelectedCraftDeployingSlot == null
           && mLastSelectedEquipDeployingSlot == null
           && slot.GetComponent<NvCraftDeployingSlot>() != null)
        {
            mEquipDesc.EquipDataVisible(false);
            mNinjutsuDescription.CraftDataVisible(true);
        }

        if (mLastSelectedEquipDeployingSlot != null)
        {
            if (slot.GetComponent<NvCraftDeployingSlot>() != null)
            {
                mEquipDesc.EquipDataVisible(false);
                mNinjutsuDescription.CraftDataVisible(true);
            }

            mLastSelectedEquipDeployingSlot.ShowHighLightBox(false);
            mLastSelectedEquipDeployingSlot = null;
        }

        if (mLastSelectedCraftDeployingSlot != null && mLastSelectedCraftDeployingSlot != slot)
        {
            mLastSelectedCraftDeployingSlot.ShowHighLightBox(false);
            mLastSelectedCraftDeployingSlot = null;
        }

        if (slot.HasData && slot.mData != null) // 此处冗余判断
        {
            ApplyCraftDescription(slot.mData);
            mLastSelectedCraftDeployingSlot = slot;
            mLastSelectedCraftDeployingSlot.ShowHighLightBox(true);
            mSoundController.PlaySe("se_choose", false);
        }
    }

    private void ApplyEquipDescription(NvPlayerData.NvEquipAttrData equipData)
    {
        if (equipData != null)
        {
            mEquipDesc.SetEquipDataDisplay(mLocalMgr, equipData, Dict);
            // Slot 0's level and school stand for the selected character; SetCharaAttr writes the
            // same values into every slot.
            mEquipDesc.DisplayEquipData(mLocalMgr, mEquipOnField[0].mCharaLv, mEquipOnField[0].mCharaSchool);
        }
    }

    private void ApplyCraftDescription(NvPlayerData.NvCraftAttrData craftData)
    {
        if (craftData != null)
        {
            mNinjutsuDescription.SetCraftDataDisplay(craftData, Dict);
            // Uses craft slot 0's level and school, which SetCharaAttr sets identically on all
            // craft slots.
            mNinjutsuDescription.DisplayCraftData(mLocalMgr, mCraftOnField[0].mCharaLv, mCraftOnField[0].mCharaSchool);
        }
    }

    protected override void OnDlgBeginEffect(EDialogEffect effect)
    {
        if (effect == EDialogEffect.eDE_CloseEffect)
        {
            // Dragging is switched off as soon as the closing effect begins.
            mCharaheadList.ToggleDraggableCamera(false);
        }
    }

    private void OnAvatarLoaded(object sender, object context)
    {
        // Ends the Lock taken when a head was selected, re-enabling the head list.
        Unlock();
    }

    private void SetCharaAttr(NvPlayerData.NvCharaAttrData data, CharaGuildInfo guildInfo, bool isMainRole)
    {
        if (!mAvatarShow.m_Avatarvis)
        {
            mAvatarShow.setVisible(true);
        }
        if (mCardProtrait == null)
        {
            // The card portrait and background are fetched from the avatar view on first use and
            // then kept.
            mCardProtrait = mAvatarShow.AvatarConverScript as NvCardProtrait;
        }
        if (mCardBG == null)
        {
            mCardBG = mAvatarShow.AvatarBGScript as NvCardBG;
        }
        if (mCardProtrait != null)
        {
            //host & member
            if (isMainRole)
            {
                //host
                mCardProtrait.SetAttr(mCurrentPlayer, data, mPetsOnField.ToArray(), guildInfo, mRival.nickname);

                // The chat button is shown only when the main role belongs to a player other than
                // the current one.
                if (mCurrentPlayer.playerId != data.player_id)
                {
                    //someone
                    mCardProtrait.playerChatBt.SetActive(true);
                }
                else
                {
                    //myself
                    mCardProtrait.playerChatBt.SetActive(false);
                }
            }
            //other role
            else if (!isMainRole)
            {
                // Non-main roles get no nickname argument, and the chat button is hidden.
                mCardProtrait.SetAttr(mCurrentPlayer, data, mPetsOnField.ToArray(), guildInfo);
                mCardProtrait.playerChatBt.SetActive(false);
            }
        }
        if (mCardBG != null)
        {
            mCardBG.SetRank(data.rank);
        }

        /*  使用对应角色的attr 传递给各个装备
        */
        foreach (var item in mEquipOnField)
        {
            // Each slot needs the character's school and level, and craft slots also its MP, for
            // DisplayEquipData and DisplayCraftData.
            item.mCharaSchool = data.school;
            item.mCharaLv = data.chara_lv;
        }
        foreach (var item in mCraftOnField)
        {
            item.mCharaSchool = data.school;
            item.mCharaLv = data.chara_lv;
            item.mCharaMP = data.mp;
        }
    }

    private void SetEquipOnField(Dictionary<string, NvPlayerData.NvEquipAttrData> EquipDict)
    {
        for (int ii = 0; ii < mEquipOnField.Length; ii++)
        {
            // Every slot's data is reset first, then each slot is shown or hidden.
            mEquipOnField[ii].mData = null;
        }

        for (int ii = 0; ii < mEquipOnField.Length; ii++)
        {
            if (EquipDict != null)
            {
                // Keys are one-based strings. A dictionary with "1" and "3" shows slots 0 and 2
                // and hides 1 and 3; a null dictionary hides all four.
                if (EquipDict.ContainsKey("" + (ii + 1)))
                {
                    var equip = EquipDict["" + (ii + 1)];
                    ApplyDeployingEquipOnField(equip, mEquipOnField[ii]);
                }
                else
                {
                    ApplyDeployingEquipOnField(null, mEquipOnField[ii]);
                }
            }
            else if (EquipDict == null)
            {
                ApplyDeployingEquipOnField(null, mEquipOnField[ii]);
            }
        }
    }

    private void ApplyDeployingEquipOnField(NvPlayerData.NvEquipAttrData data, NvEquipDeployingSlot slot)
    {
        if (data != null)
        {
            slot.Show(data);
        }
        else
        {
            slot.Hide();
        }
        slot.ShowHighLightBox(false);
        // Each slot ends unhighlighted and locked whether it was shown or hidden.
        slot.Lock(true);
    }

    private void SetCraftOnField(Dictionary<string, NvPlayerData.NvCraftAttrData> CraftDict)
    {
        for (int ii = 0; ii < mCraftOnField.Length; ii++)
        {
            mCraftOnField[ii].mData = null;
        }

        for (int ii = 0; ii < mCraftOnField.Length; ii++)
        {
            if (CraftDict != null)
            {
                if (CraftDict.ContainsKey("" + (ii + 1)))
                {
                    var Craft = CraftDict["" + (ii + 1)];
                    ApplyDeployingCraftOnField(Craft, mCraftOnField[ii]);
                }
                else
                {
                    ApplyDeployingCraftOnField(null, mCraftOnField[ii]);
                }
            }
            else if (CraftDict == null)
            {
                ApplyDeployingCraftOnField(null, mCraftOnField[ii]);
            }
        }
    }

    private void ApplyDeployingCraftOnField(NvPlayerData.NvCraftAttrData data, NvCraftDeployingSlot slot)
    {
        if (data != null)
        {
            slot.Show(data);
            // The MP display follows whether the slot holds a craft.
            slot.setMpValue(true);
        }
        else
        {
            slot.Hide();
            slot.setMpValue(false);
        }
        slot.ShowHighLightBox(false);
        slot.Lock(true);
    }

    private void OnCharaItemSelected(object sender, object context)
    {
        // A click that ends a drag of the list is ignored.
        if (mCursorManager.IsDragging)
        {
            return;
        }

        // 防止下载图片时有人点击头像
        if (!isLoadAvatar)
        {
            NvCharaHeadItem item = context as NvCharaHeadItem;
            item.mMaskIcon.setVisible(false);

            if (mCharaheadList.lastSelectedItem != null && mCharaheadList.lastSelectedItem != item)
            {
                NvCharaHeadItem lastItem = mCharaheadList.lastSelectedItem as NvCharaHeadItem;
                lastItem.mMaskIcon.setVisible(true);
            }

            // mCharaID 0 is treated as the main role, which adds the nickname and chat button. The
            // attributes are set before the slots are filled so descriptions use this character's
            // level and school.
            SetCharaAttr(mCharaAttrList[item.mCharaID], mGuildInfo, item.mCharaID == 0);
            mCharaIndex = item.mCharaID;

            // Stays locked until OnAvatarLoaded unlocks after the avatar created on the next line
            // has loaded.
            Lock();
            mAvatarShow.CreateAvatar(mCharaAttrList[mCharaIndex].chara_id,1,mCharaAttrList[mCharaIndex].rank);
            mEquipDesc.EquipDataVisible(false);
            mNinjutsuDescription.CraftDataVisible(false);
            SetEquipOnField(mCharaAttrList[mCharaIndex].equip);
            SetCraftOnField(mCharaAttrList[mCharaIndex].craft);

            // Any highlighted slot from the previous character is unhighlighted and forgotten.
            EmptyLastSelectedCraftDeployingSlot();
            EmptyLastSelectedEquipDeployingSlot();
        }

    }

    //目的是为了得到装备、术所在装备栏位
    private void UpdateEquipDict_Res(
        Dictionary<string, DictItem> dict,
        Dictionary<string, Dictionary<string, CommonRes>> res)
    {
        if (dict != null)
        {
            foreach (var item in dict)
            {
                // Only new keys are added: a key that is already present keeps its first value,
                // and nothing is removed here between loads.
                if (!Dict.ContainsKey(item.Key))
                {
                    Dict.Add(item.Key, item.Value);
                }
            }
        }

        if (res != null)
        {
            foreach (var item in res)
            {
                if (!resource.ContainsKey(item.Key))
                {
                    resource.Add(item.Key, item.Value);
                }
            }
        }
    }

    override protected void OnDestroy()
    {
        base.OnDestroy();

        if (null != mCharaheadObj)
        {
            UnityEngine.Object.Destroy(mCharaheadObj);
        }

        mCharaheadObj = null;
    }
}
