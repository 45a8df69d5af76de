using UnityEngine;

/// <summary>
/// A plot on the construction site (NvPlayerDataXChange.LastSelectedStructure): where it is, and
/// the harvest it has gathered since its last cooldown.
/// </summary>
public class NvStructure : MonoBehaviour, IPlayerDataListener
{
    public int location;
    public int mGatherCounter;

    public void ClearGatherCounter()
    {
        mGatherCounter = 0;
    }

    public UILabel mLabel;
    public BuildingData mBuilding;

    private NvPlayerBuildingProxy mBuildingProxy;

    /// <summary>
    /// Asks for the player's buildings to learn what stands here.
    /// </summary>
    void Start()
    {
        mBuildingProxy = NvPlayerManager.getInstance().CurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;
        mBuildingProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_BLDG_LIST, this);
        mBuildingProxy.RequestBuildingList();
    }

    void OnDestroy()
    {
        if (mBuildingProxy != null)
            mBuildingProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_BLDG_LIST, this);
    }

    public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
    {
        NvPlayerBuildingProxy.NvBuildingInstance inst = mBuildingProxy.FindBuildingAt(location);
        if (inst != null)
            Build(mBuildingProxy.FindBuildingInfo(inst.buildingId));
        else if (mLabel != null)
            mLabel.text = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("EmptyPlot");
    }

    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
    {
    }

    /// <summary>
    /// A tap on an empty plot selects it and opens the building list of the main menu.
    /// </summary>
    void OnClick()
    {
        if (mBuilding != null)
            return;
        (NvPlayerManager.getInstance().CurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_PlayerDataXChange) as NvPlayerDataXChange).LastSelectedStructure = this;
        NvGameUISceneManager uiMgr = Singlton.getInstance("NvGameUISceneManager") as NvGameUISceneManager;
        uiMgr.findUIDialogManager("MainMenuUIRoot").OpenDialog("BuildingListDialog", 0, null);
    }

    /// <summary>
    /// The plot now holds a building of that kind.
    /// </summary>
    public void Build(NvPlayerBuildingProxy.NvBuildingInfo info)
    {
        mBuilding = new BuildingData();
        mBuilding.bldg_id = info.buildingId;
        mBuilding.location = location;
        mBuilding.lv = 1;
        if (mLabel != null)
            mLabel.text = info.buildingName;
    }
}
