/*
 * Shows the buildings the player may construct and the requirements of the selected one, and sends
 * a construct request for the proxy's LastSelectedStructure. Each open runs OnDlgInit: the first
 * call wires events and fills the slot-to-control maps, then InternalInit registers this page as
 * listener on the building and inventory proxies, requests the material inventory, builds the list
 * and locks input. Server replies arrive through OnPlayerDataOk or OnPlayerDataFailed, which fill
 * the panel or finish a construction and close the owning dialog, and both unlock. OnDlgClose
 * unregisters the listeners and, unless the dialog is being destroyed, resets the list to its
 * first item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NvBuildinglistTabPage : NvUIDialogBase, IPlayerDataListener
{
    public NvUIButton mBtnBuild;
    public NvUILabel mLblRequiredBuildCount;
    public NvUILabel mLblRequiredYueli;
    public NvUILabel mLblRequiredMaterial0;
    public NvUILabel mLblRequiredMaterial1;
    public NvUILabel mLblRequiredLevel;
    public NvUILabel mLblRequiredCondition;
    public NvUILabel mLblRequiredMoney;

    public NvUILabel mStaticLblMaterial;
    public NvUILabel mStaticLblNecessary;
    public NvUILabel mStaticLblLevel;
    public NvUILabel mStaticLblMatrurity;
    public NvUILabel mStaticLblMoney;

    public NvUIImage mStaticImgMatrurity;
    public NvUIImage mStaticImgMoney;

    public NvUIImage mMat0Icon;
    public NvUIImage mMat1Icon;

    public NvUIList mListBuildings;
    public GameObject mBuildingItemPrefab;

    private NvPlayer mCurrentPlayer;

    private bool m_selectDefaultOne = false;
    private bool m_inited = false;
    private NvSoundController mSoundController;

    NvPlayerBuildingProxy m_PlayerBuildingProxy;
    NvInventoryProxy m_InventoryProxy;
    NvPlayerDataXChange m_PlayerDataXChangeProxy;
    /// <summary>
    /// Keys are the requirement slots from GetRequireValsDescription: 0 level, 1 maturity, 2 price,
    /// 3 and 4 materials, 5 required buildings.
    /// </summary>
    private Dictionary<int, NvUILabel> m_CondLabels = new Dictionary<int, NvUILabel>();
    /// <summary>
    /// Header controls per slot that hide along with an empty value; only slots 0, 1, 2 and 5 are
    /// keys, as the two material slots use mMat0Icon and mMat1Icon instead.
    /// </summary>
    private Dictionary<int, NvUIBase[]> m_StaticControls = new Dictionary<int, NvUIBase[]>();
    NvUIDialogBase m_pageOwner;
	
	NvTutorial mTutorial;

    /// <summary>
    /// Disabling the list as well keeps the selection from changing while a request is outstanding;
    /// Unlock reverses both.
    /// </summary>
    public override void Lock()
    {
        base.Lock();
        mListBuildings.setEnable(false);
    }

    public override void Unlock()
    {
        base.Unlock();
        mListBuildings.setEnable(true);
    }
	
    protected override void OnDlgInit()
    {
        // Only the first open subscribes the handlers and fills the maps, so reopening never adds
        // a second subscription.
        if (!m_inited)
        {
            m_inited = true;
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
            mListBuildings.eventOnItemSelected += this.OnListItemSelected;
            mBtnBuild.eventOnClick += this.OnBtnBuildClicked;
            mBtnBuild.eventOnClickWhileDisabled += this.OnBtnBuildClickedWhileDisabled;

            NvLocalizationManager nvLCM = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
            mSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
            mStaticLblMaterial.text = nvLCM.GetValue("MaterialNoComma");
            mStaticLblNecessary.text = nvLCM.GetValue("NecessaryNoComma");
            mStaticLblLevel.text = nvLCM.GetValue("LevelNoComma");
            mStaticLblMatrurity.text = nvLCM.GetValue("MaturityNoComma");
            mStaticLblMoney.text = nvLCM.GetValue("GoldNoComma");

            if (m_CondLabels.Count <= 0)
            {
                m_CondLabels.Add(0, mLblRequiredLevel);
                m_CondLabels.Add(1, mLblRequiredYueli);
                m_CondLabels.Add(2, mLblRequiredMoney);
                m_CondLabels.Add(3, mLblRequiredMaterial0);
                m_CondLabels.Add(4, mLblRequiredMaterial1);
                m_CondLabels.Add(5, mLblRequiredCondition);
            }

            if (m_StaticControls.Count <= 0)
            {
                m_StaticControls.Add(0, new NvUIBase[1]{mStaticLblLevel});
                m_StaticControls.Add(1, new NvUIBase[2]{mStaticLblMatrurity,mStaticImgMatrurity});
                m_StaticControls.Add(2, new NvUIBase[2]{mStaticLblMoney,mStaticImgMoney});
                m_StaticControls.Add(5, new NvUIBase[1] { mStaticLblNecessary });
            }
			
#region Tutorial
			mTutorial = NvTutorialManager.getInstance().CurrentTutorial;
#endregion
        }

        // Hides all requirement controls until ApplyProperty fills them for a selected building.
        ShowPanel(false);
        // Build was hidden by the last construction; each open shows it again.
        mBtnBuild.setVisible(true);
		
		if (mTutorial != null)
		{
			mTutorial.TutorialCloseMsg();
		}
		
        // Runs on every open, after the maps above exist, since the list callback it starts may
        // call ApplyProperty.
        InternalInit();
    }

    /// <summary>
    /// Sets visibility of every requirement label, every slot header, the Material header and both
    /// material icons; null entries in the maps are skipped.
    /// </summary>
    void ShowPanel(bool flag)
    {
        foreach (KeyValuePair<int, NvUILabel> label in m_CondLabels)
        {
            if (label.Value != null)
            {
                label.Value.setVisible(flag);
            }
        }

        foreach (KeyValuePair<int, NvUIBase[]> ctlArr in m_StaticControls)
        {
            foreach (NvUIBase iter in ctlArr.Value)
            {
                if (iter != null)
                {
                    iter.setVisible(flag);
                }
            }
        }

        mStaticLblMaterial.setVisible(flag);
        mStaticImgMatrurity.setVisible(flag);
        mStaticImgMoney.setVisible(flag);
        mMat0Icon.setVisible(flag);
        mMat1Icon.setVisible(flag);
    }

	void OnListItemSelected(object sender, System.Object context)
    {
        if(m_PlayerBuildingProxy!=null)
        {
            // context is expected to be the selected NvBuildingItem.
            NvBuildingItem item = context as NvBuildingItem;
            item.mHightlighten.setVisible(true);

            // Only one item stays highlighted: the previously selected one is cleared unless it is
            // the same item.
            if (mListBuildings.lastSelectedItem != null && mListBuildings.lastSelectedItem != item)
            {
                NvBuildingItem lastItem = mListBuildings.lastSelectedItem as NvBuildingItem;
                lastItem.mHightlighten.setVisible(false);
            }

            // Requirements are fetched once per building; with none cached the page locks until
            // the eNC_MSG_GET_BLDG_REQUIREMENTS reply calls ApplyProperty, otherwise the cached
            // ones show at once.
            if (m_PlayerBuildingProxy.GetBuildingRequirements(item.mBuildingId) == null)
            {
                m_PlayerBuildingProxy.RequestBuildingRequirements(item.mBuildingId);
                Lock();
            }
            else
            {
                ApplyProperty(item.mBuildingId);
            }
        }
    }

    void OnBtnBuildClicked(object sender, System.Object context)
    {
        // Nothing is sent unless a building is selected and a structure has been chosen; the
        // construct targets that structure's location.
        if (m_PlayerBuildingProxy != null && mListBuildings.selectedItem != null)
        {
            NvBuildingItem item = mListBuildings.selectedItem as NvBuildingItem;

            if (m_PlayerDataXChangeProxy.LastSelectedStructure != null)
            {
                m_PlayerBuildingProxy.RequestConstructBuilding(item.mBuildingId, m_PlayerDataXChangeProxy.LastSelectedStructure.location);
                // The button stays hidden until the construct reply closes the dialog or is
                // refused, so the request cannot be sent twice.
                mBtnBuild.setVisible(false);
                Lock();
            }
        }
    }

    /// <summary>
    /// The disabled Build button, e.g. with unmet requirements, only plays a refusal sound.
    /// </summary>
    void OnBtnBuildClickedWhileDisabled(object sender, System.Object context)
    {
        mSoundController.PlaySe("se_unable");
    }

    #region IPlayerDataListener
    public void OnPlayerDataOk(NvPlayer player, uint msgId, System.Object msgObj, System.Object userObj)
    {
        MsgBase baseMsg = msgObj as MsgBase;

        bool unlock = true;
        if (baseMsg.isSuccess)
        {
            switch ((NetworkUtils.ENetworkCmd)msgId)
            {
                case NetworkUtils.ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS:
                    // For this command userObj carries the building id as a boxed int.
                    ApplyProperty((int)userObj);
                    break;
                case NetworkUtils.ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT:
                    // For a construct reply userObj is an int array whose first element is the
                    // building id; ApplyConstruct then closes the owning dialog.
                    int[] Vals = (int[])userObj;
                    ApplyConstruct(Vals[0]);
			        
                    if (mTutorial != null)
			        {
                        mTutorial.TutorialBuildingIdChk(Vals[0]);
			        }
                    break;
                case NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY:
                    // Releases AsyncSetDefaultItem, which waits for the inventory reply before
                    // selecting the first building.
                    m_selectDefaultOne = true;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // A refused construct leaves the dialog open, so Build shows again.
            mBtnBuild.setVisible(true);
        }

        if (unlock)
        {
            Unlock();
        }
    }

    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, System.Object userObj)
    {
        // A failed request restores the Build button and unlocks, like a refused reply.
        mBtnBuild.setVisible(true);
        Unlock();
    }
    #endregion

    private void InternalInit()
    {
        // Proxies are looked up once and kept across opens; without a current player they stay
        // null, and then no list is built and nothing is requested.
        if (mCurrentPlayer != null && m_PlayerBuildingProxy == null)
        {
            m_PlayerBuildingProxy = mCurrentPlayer.GetProxy((ushort)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;
        }

        if (mCurrentPlayer != null && m_PlayerDataXChangeProxy == null)
        {
            m_PlayerDataXChangeProxy = mCurrentPlayer.GetProxy((ushort)NvProxy.EProxyType.ePT_PlayerDataXChange) as NvPlayerDataXChange;
        }

        if (mCurrentPlayer != null && m_InventoryProxy == null)
        {
            m_InventoryProxy = mCurrentPlayer.GetProxy((ushort)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
        }

        if (m_InventoryProxy != null)
        {
            // Listeners registered here on each open are removed in OnDlgClose, so a closed page
            // stops receiving replies.
            m_InventoryProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, this);
            m_InventoryProxy.RequestOverlappableItemInventory();
        }

        if (m_PlayerBuildingProxy != null)
        {
			m_PlayerBuildingProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT, this);
			m_PlayerBuildingProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS, this);
            // The templates are static, so the first instance to open fills them for all later
            // ones.
            if (sListBuildingTemplate == null)
            {
                sListBuildingTemplate = m_PlayerBuildingProxy.buildingTemples;   
            }

			BuildList();
            // Stays locked until a server reply arrives; OnPlayerDataOk and OnPlayerDataFailed
            // unlock.
            Lock();
        }
    }

    /// <summary>
    /// Shared across instances; set from the building proxy the first time InternalInit finds one.
    /// </summary>
    static NvPlayerBuildingProxy.NvBuildingTemplate[] sListBuildingTemplate = null;

    private void BuildList()
    {
        if (mBuildingItemPrefab != null)
        {
            NvAtlasRecorder atlasSearcher = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
            AtlasHoldTable atlasTableLocal = Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable;
            string[] strArr = atlasSearcher.GetUINeedAtlas(this.mBuildingItemPrefab.name);

            // The list is filled only after the item prefab's atlases are loaded, so everything
            // below runs in the callback.
            atlasTableLocal.PreLoadAtlasTex(strArr, () =>
            {
                // An empty list is filled once from templates with canBuild; on later opens the
                // existing items only get their already-built marks refreshed.
                if (mListBuildings.ItemCount <= 0)
                {
                    foreach (NvPlayerBuildingProxy.NvBuildingTemplate buildingTemp in sListBuildingTemplate)
                    {
                        if (buildingTemp.canBuild)
                        {
                            NvBuildingItem buildingItem = mListBuildings.createItem(mBuildingItemPrefab) as NvBuildingItem;
                            buildingItem.SetSprite(buildingTemp.buildingSpriteName);
                            buildingItem.mBuildingId = buildingTemp.buildingId;
                            buildingItem.mHightlighten.setVisible(false);
                            MarkBuildingItem(buildingItem, buildingTemp.buildingId);
                        }
                    }
                }
                else
                {
                    NvUIListItemBase[] itemLstArr = mListBuildings.ItemList;
                    foreach(NvUIListItemBase iter in itemLstArr)
                    {
                        NvBuildingItem buildingItem = iter as NvBuildingItem;
                        MarkBuildingItem(buildingItem, buildingItem.mBuildingId);
                    }
                }

                // When another item than the first is selected, selection waits for the inventory
                // reply; otherwise the current selection's requirements show directly. OnDlgClose
                // selects item 0 unless the dialog is being destroyed.
                if (mListBuildings.selectedItemIdx != 0)
                {
                    this.StartCoroutine("AsyncSetDefaultItem");
                }
                else
                {
                    NvBuildingItem item = mListBuildings.selectedItem as NvBuildingItem;
                    ApplyProperty(item.mBuildingId);
                }
            });
        }
    }

    IEnumerator AsyncSetDefaultItem()
    {
        // Polls at the end of each frame until OnPlayerDataOk sees the inventory reply.
        while (!m_selectDefaultOne)
        {
            yield return new WaitForEndOfFrame();
        }

        // Clearing the flag makes a later run wait for a fresh inventory reply.
        m_selectDefaultOne = false;
        mListBuildings.selectItem(0);
        mListBuildings.resetListPosition();

    }

    /// <summary>
    /// Shows the already-built icon when the player owns as many of this building as allowed, e.g.
    /// count 2 with maxCount 2; with no info for the building it stays hidden.
    /// </summary>
    private void MarkBuildingItem(NvBuildingItem item, int buildingId)
    {
        NvPlayerBuildingProxy.NvBuildingInfo info = m_PlayerBuildingProxy.FindBuildingInfo(buildingId);

        if (info != null)
        {
            if (info.count >= info.maxCount)
            {
                item.mAlreadyBuiltIcon.setVisible(true);
            }
            else
            {
                item.mAlreadyBuiltIcon.setVisible(false);
            }
        }
        else
        {
            item.mAlreadyBuiltIcon.setVisible(false);
        }
    }

    /**
     * 0:required level, 1:required maturity, 2:required price, 3:required material 1, 4:required material 2, 5:required building
     */
    private string[] GetRequireValsDescription(NvPlayerBuildingProxy.NvBuildingRequirements req)
    {
        NvLocalizationManager nvLCM = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;

        // Slots match the m_CondLabels keys; slot 5 stays null when no building is required, which
        // ApplyProperty treats as empty.
        string[] vals = new string[6];
        vals[0] = req.requiredLevel.ToString() + " " + nvLCM.GetValue("Simplelevel");
        vals[1] = req.requiredMaturity.ToString();
        vals[2] = req.requiredPrice.ToString();

        // Slots 3 and 4 take the first two materials as name, "x", amount; a missing material
        // gives an empty string, so with one material slot 4 is empty.
        for (int i = 3; i < 5; i++)
        {
            int idx = i - 3;
            if (idx >= req.requiredMaterialList.Count)
            {
                vals[i] = string.Empty;
                continue;
            }

            NvPlayerBuildingProxy.NvBuildingRequirements.NvMaterialObj mat = req.requiredMaterialList[idx];
            vals[i] = mat.materialName + "x" + mat.materialAmount;
        }

        if (req.requiredBuildingList.Count > 0)
        {
            for (int i = 0; i < req.requiredBuildingList.Count; i++)
            {
                NvPlayerBuildingProxy.NvBuildingRequirements.NvBuidlingObj bld = req.requiredBuildingList[i];
                // Every required building goes to slot 5, separated by commas.
                vals[5] = (i > 0 ? vals[5] + ", " : "") + bld.buildingName + " " + bld.buildingLevel.ToString() + " " + nvLCM.GetValue("Simplelevel");
            }
        }

        return vals;
    }

    private void ApplyProperty(int BuildingId)
    {
        ShowPanel(true);

        // Requirements come from the proxy cache filled by the requirements reply.
        NvPlayerBuildingProxy.NvBuildingRequirements req = m_PlayerBuildingProxy.GetBuildingRequirements(BuildingId);
        NvPlayerBuildingProxy.NvBuildingInfo bi = m_PlayerBuildingProxy.FindBuildingInfo(BuildingId);
        int buildingCount = 0;
        if (bi != null)
        {
            buildingCount = bi.count;
        }
        // The count line is black "(built/max)", e.g. one built with maxCount 3 gives
        // "[000000](1/3)"; no info counts as zero built.
        string countUpDescription = "[000000](" + buildingCount + "/" + req.maxCount + ")";
        mLblRequiredBuildCount.text = countUpDescription;

        bool[] BIResults = new bool[6];
        string[] BIArr = GetRequireValsDescription(req);

        // The overall result decides the Build button, and the per-slot flags left in BIResults
        // pick each label's colour.
        bool satisfied = req.CheckCondition(BIResults);

        // Build is enabled only when the conditions hold and another copy still fits under
        // maxCount.
        if (satisfied && buildingCount < req.maxCount)
        {
            mBtnBuild.setEnable(true);
        }
        else
        {
            mBtnBuild.setEnable(false);
        }

        // Counts material slots still shown; each empty slot 3 or 4 subtracts one, and at zero the
        // Material header hides, e.g. one material leaves 1 and keeps it.
        int staticLabelCounter = 2;
        for (int i = 0; i < BIResults.Length; i++)
        {
            NvUILabel lbl = m_CondLabels[i];
            if (lbl != null)
            {
                // Met conditions are tagged black, unmet ones red.
                string vals = BIResults[i] ? "[000000]" : "[ff0000]";
                if (BIArr[i] != null && BIArr[i] != string.Empty)
                {
                    vals += BIArr[i] ;
                }
                else
                {
                    vals = string.Empty;
                }

                // A slot is hidden when it has no text or is met with a value starting with 0,
                // e.g. maturity 0 gives "[000000]0" and hides, while an unmet "[ff0000]0" stays.
                if (vals == string.Empty || vals.Contains("[000000]0"))
                {
                    vals = string.Empty;

                    // arrange the controls position

                    if (i == 3)
                    {
                        mMat0Icon.setVisible(false);
                        staticLabelCounter--;
                    }
                    else if (i == 4)
                    {
                        mMat1Icon.setVisible(false);
                        staticLabelCounter--;
                    }
                    else
                    {
                        foreach (NvUIBase ctl in m_StaticControls[i])
                        {
                            ctl.setVisible(false);
                        }
                    }
                }
                else
                {
                    if (i == 3)
                    {
                        mMat0Icon.setVisible(true);
                        // Reaching here for slot 3 or 4 means its text was non-empty, so that
                        // material exists; an empty sprite name keeps the icon's previous sprite.
                        if (req.requiredMaterialList[0].materialSpriteName != string.Empty)
                        {
                            mMat0Icon.spriteName = req.requiredMaterialList[0].materialSpriteName;
                        }
                    }
                    else if (i == 4)
                    {
                        mMat1Icon.setVisible(true);
                        if (req.requiredMaterialList[1].materialSpriteName != string.Empty)
                        {
                            mMat1Icon.spriteName = req.requiredMaterialList[1].materialSpriteName;
                        }
                    }
                    else
                    {
                        foreach (NvUIBase ctl in m_StaticControls[i])
                        {
                            ctl.setVisible(true);
                        }
                    }
                }

                lbl.text = vals;
            }
        }

        if (staticLabelCounter <= 0)
        {
            mStaticLblMaterial.setVisible(false);
        }
        else
        {
            mStaticLblMaterial.setVisible(true);
        }
    }

    private void ApplyConstruct(int BuildingId)
    {
        // Hands the new building's info to the chosen structure, then closes the dialog that owns
        // this page.
        NvPlayerBuildingProxy.NvBuildingInfo info = m_PlayerBuildingProxy.FindBuildingInfo(BuildingId);
        if (m_PlayerDataXChangeProxy.LastSelectedStructure != null)
        {
            m_PlayerDataXChangeProxy.LastSelectedStructure.Build(info);
        }

        // The owning dialog is looked up by name once and cached for later constructions.
        if (m_pageOwner == null)
        {
            NvGameUISceneManager uiMgr = Singlton.getInstance("NvGameUISceneManager") as NvGameUISceneManager;
            NvUIDialogManager dialogMng = uiMgr.findUIDialogManager("MainMenuUIRoot");
            m_pageOwner = dialogMng.FindDialog("BuildingListDialog");
            Utility.DebugLog(m_pageOwner.ToString());
        }

        if (m_pageOwner != null)
        {
            m_pageOwner.closeDialog();   
        }
    }

    protected override void OnDlgClose()
    {
        if (m_PlayerBuildingProxy != null)
        {
            m_PlayerBuildingProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT, this);
            m_PlayerBuildingProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS, this);
        }

        if (m_InventoryProxy != null)
        {
            m_InventoryProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, this);
        }

        // Unless the dialog is being destroyed, selection and scroll go back to the first item for
        // the next open.
        if (!DialogDie && mListBuildings != null)
        {
            mListBuildings.selectItem(0);
            mListBuildings.resetListPosition();
        }
			
        if (mTutorial != null)
        {
            mTutorial.TutorialSignClose("BuildingList");
        }
    }

    protected override void OnDlgBeginEffect(EDialogEffect effect)
    {
        // The draggable camera is turned off as the close effect starts; the open effect only runs
        // the tutorial's check.
        if (effect == EDialogEffect.eDE_CloseEffect)
        {
            mListBuildings.ToggleDraggableCamera(false);
        }
        else if (effect == EDialogEffect.eDE_OpenEffect)
        {
            if (mTutorial != null)
            {
                mTutorial.TutorialChkInside("BuildingList");
            }
        }
    }
}
