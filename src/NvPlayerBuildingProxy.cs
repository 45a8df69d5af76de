/*
 * Each request posts its command with OnDataOk and NotifyDataFailed as callbacks. OnDataOk applies
 * a successful reply by its command id and then passes the reply to that command's listeners, so
 * they see the updated state. A list reply rebuilds the templates, the per-kind info and every
 * built instance. A requirements reply is cached under the id sent in userObj. A construct reply
 * adds the instance, raises the kind's count and takes the cached materials from the inventory.
 * CheckCondition reads the owner and this proxy's instances, so its answer is only as fresh as the
 * last replies.
 */
using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// The player's buildings: the kinds there are (templates, with how many the player has and may
/// have), the built ones on their plots, what each kind needs, and the construction of one.
/// </summary>
public class NvPlayerBuildingProxy : NvProxy
{
    public class NvBuildingTemplate
    {
        public int buildingId;
        public bool canBuild;
        public string buildingSpriteName;
    }

    public class NvBuildingInfo
    {
        public int buildingId;
        public string buildingName;
        public string buildingSpriteName;
        public int count;
        public int maxCount;
    }

    public class NvBuildingInstance
    {
        public int buildingId;
        public int level;
        public int location;
    }

    public class NvBuildingRequirements
    {
        public class NvMaterialObj
        {
            public int materialId;
            public string materialName;
            public int materialAmount;
            public string materialSpriteName;
        }

        public class NvBuidlingObj
        {
            public int buildingId;
            public string buildingName;
            public int buildingLevel;
        }

        public int maxCount;
        public int requiredLevel;
        public int requiredMaturity;
        public int requiredPrice;
        public List<NvMaterialObj> requiredMaterialList = new List<NvMaterialObj>();
        public List<NvBuidlingObj> requiredBuildingList = new List<NvBuidlingObj>();

        public NvPlayerBuildingProxy mProxy;

        /// <summary>
        /// Fills results with 0 level, 1 maturity, 2 gold, 3 material 1, 4 material 2, 5 buildings
        /// (a missing material or building counts as met); true when all are met.
        /// </summary>
        public bool CheckCondition(bool[] results)
        {
            // results needs at least six entries, or writing index 5 throws; TrueForAll then
            // checks the whole array, so any entry past 5 keeps what the caller put there and
            // still counts.
            NvPlayer player = mProxy.Owner;
            NvInventoryProxy inventory = player.GetProxy((int)EProxyType.ePT_Inventory) as NvInventoryProxy;
            results[0] = player.level >= requiredLevel;
            results[1] = player.maturity >= requiredMaturity;
            results[2] = player.money >= requiredPrice;
            // Only the first two listed materials are checked. An unlisted slot stays true. A
            // material the inventory lacks, or a stack below the amount (3 held, 5 needed), gives
            // false.
            for (int i = 0; i < 2; i++)
            {
                results[3 + i] = true;
                if (i < requiredMaterialList.Count)
                {
                    NvInventoryProxy.NvOverlappableItem have = inventory.FindMaterial(requiredMaterialList[i].materialId);
                    results[3 + i] = have != null && have.overlappedCount >= requiredMaterialList[i].materialAmount;
                }
            }
            results[5] = true;
            // Each required building needs at least one built instance at or above its level. For
            // example, level 2 is met by instances at levels 1 and 3. One unmet entry is enough
            // for false, and an empty list leaves true.
            foreach (NvBuidlingObj bld in requiredBuildingList)
            {
                List<NvBuildingInstance> built;
                mProxy.GetAllBuildingInstance(bld.buildingId, out built);
                // GetAllBuildingInstance gives null rather than an empty list when none is built.
                if (built == null || !built.Exists(b => b.level >= bld.buildingLevel))
                {
                    results[5] = false;
                }
            }
            return System.Array.TrueForAll(results, r => r);
        }
    }

    /// <summary>
    /// Filled by ApplyList in reply order; empty until the first list reply.
    /// </summary>
    public NvBuildingTemplate[] buildingTemples = new NvBuildingTemplate[0];

    /// <summary>
    /// Keyed by building id, cleared and refilled by each list reply, and raised by one per
    /// construction.
    /// </summary>
    private Dictionary<int, NvBuildingInfo> mBuildingInfos = new Dictionary<int, NvBuildingInfo>();
    private List<NvBuildingInstance> mBuildingInstances = new List<NvBuildingInstance>();
    /// <summary>
    /// Holds only ids whose requirements were requested and answered. Each reply replaces its entry
    /// whole; entries are never removed.
    /// </summary>
    private Dictionary<int, NvBuildingRequirements> mRequirements = new Dictionary<int, NvBuildingRequirements>();

    public void RequestBuildingList()
    {
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_GET_BLDG_LIST, OnDataOk, NotifyDataFailed);
    }

    public void RequestBuildingRequirements(int buildingId)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS);
        arg.modifyField("bldg_id", buildingId.ToString());
        // The id goes along as userObj because ApplyRequirements files the reply under it rather
        // than under anything read from the reply.
        arg.userObj = buildingId;
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS, arg, OnDataOk, NotifyDataFailed);
    }

    public void RequestConstructBuilding(int buildingId, int location)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT);
        arg.modifyField("bldg_id", buildingId.ToString());
        arg.modifyField("location", location.ToString());
        // ApplyConstruct reads the building from the reply; this array only reaches the listeners.
        arg.userObj = new int[] { buildingId, location };
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT, arg, OnDataOk, NotifyDataFailed);
    }

    public NvBuildingRequirements GetBuildingRequirements(int buildingId)
    {
        NvBuildingRequirements req;
        return mRequirements.TryGetValue(buildingId, out req) ? req : null;
    }

    public NvBuildingInfo FindBuildingInfo(int buildingId)
    {
        NvBuildingInfo info;
        return mBuildingInfos.TryGetValue(buildingId, out info) ? info : null;
    }

    /// <summary>
    /// The built buildings of that id, or null when there is none.
    /// </summary>
    public void GetAllBuildingInstance(int buildingId, out List<NvBuildingInstance> instances)
    {
        // FindAll always returns a list; an empty one becomes null so callers test null alone.
        instances = mBuildingInstances.FindAll(b => b.buildingId == buildingId);
        if (instances.Count == 0)
        {
            instances = null;
        }
    }

    /// <summary>
    /// The building standing on that plot, or null.
    /// </summary>
    public NvBuildingInstance FindBuildingAt(int location)
    {
        return mBuildingInstances.Find(b => b.location == location);
    }

    /// <summary>
    /// The player's goods changed: the requirements known so far are asked for again.
    /// </summary>
    public void SetConsDetailDirty()
    {
        // The keys are copied first, so the loop does not run over the dictionary itself. Each
        // answer later replaces its entry in ApplyRequirements.
        foreach (int buildingId in new List<int>(mRequirements.Keys))
        {
            RequestBuildingRequirements(buildingId);
        }
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        // msg is used without a null test, so msgObj must be a MsgBase, and each case's cast
        // assumes the reply type matches the command.
        MsgBase msg = msgObj as MsgBase;
        if (msg.isSuccess)
        {
            switch ((ENetworkCmd)msgId)
            {
                case ENetworkCmd.eNC_MSG_GET_BLDG_LIST:
                    ApplyList(msg as MsgBuildingList);
                    break;
                case ENetworkCmd.eNC_MSG_GET_BLDG_REQUIREMENTS:
                    ApplyRequirements((int)userObj, msg as MsgBuildingRequirements);
                    break;
                case ENetworkCmd.eNC_MSG_BLDG_CONSTRUCT:
                    ApplyConstruct(msg as MsgBuildingConstruct);
                    break;
            }
        }
        // Listeners are told after the state is applied. They are also told of a reply whose
        // isSuccess is false, with the state left untouched.
        NotifyDataOk(msgId, msgObj, userObj);
    }

    private void ApplyList(MsgBuildingList msg)
    {
        List<NvBuildingTemplate> templates = new List<NvBuildingTemplate>();
        // The info is rebuilt whole, so a kind missing from the reply disappears. If a bldg_id
        // repeats, the later info wins while the templates keep both.
        mBuildingInfos.Clear();
        foreach (BuildingKindAtom kind in msg.kinds)
        {
            NvBuildingTemplate temp = new NvBuildingTemplate();
            temp.buildingId = kind.bldg_id;
            temp.canBuild = kind.can_build != 0;
            temp.buildingSpriteName = msg.GetCommRes(kind.bldg_id.ToString(), "0").res_filename;
            templates.Add(temp);

            NvBuildingInfo info = new NvBuildingInfo();
            info.buildingId = kind.bldg_id;
            info.buildingName = msg.GetDictName(kind.bldg_id);
            info.buildingSpriteName = temp.buildingSpriteName;
            info.count = kind.count;
            info.maxCount = kind.max_count;
            mBuildingInfos[kind.bldg_id] = info;
        }
        buildingTemples = templates.ToArray();
        // The instances are replaced by the reply's building_list, which also drops any added
        // since by construct replies.
        mBuildingInstances.Clear();
        foreach (BuildingData data in msg.building_list)
        {
            AddInstance(data);
        }
    }

    private void AddInstance(BuildingData data)
    {
        NvBuildingInstance inst = new NvBuildingInstance();
        inst.buildingId = data.bldg_id;
        inst.level = data.lv;
        inst.location = data.location;
        mBuildingInstances.Add(inst);
    }

    private void ApplyRequirements(int buildingId, MsgBuildingRequirements msg)
    {
        NvBuildingRequirements req = new NvBuildingRequirements();
        // This link is how CheckCondition reaches the owner, the inventory and the built
        // instances.
        req.mProxy = this;
        req.maxCount = msg.max_count;
        req.requiredLevel = msg.lv;
        req.requiredMaturity = msg.maturity;
        req.requiredPrice = msg.gold;
        foreach (MaterialAtom atom in msg.materials)
        {
            NvBuildingRequirements.NvMaterialObj mat = new NvBuildingRequirements.NvMaterialObj();
            mat.materialId = atom.material_id;
            mat.materialName = msg.GetDictName(atom.material_id);
            mat.materialAmount = atom.amount;
            // A null resource file name is stored as an empty string.
            mat.materialSpriteName = msg.GetCommRes(atom.material_id.ToString(), "0").res_filename ?? string.Empty;
            req.requiredMaterialList.Add(mat);
        }
        foreach (BuildingData data in msg.buildings)
        {
            NvBuildingRequirements.NvBuidlingObj bld = new NvBuildingRequirements.NvBuidlingObj();
            bld.buildingId = data.bldg_id;
            bld.buildingName = msg.GetDictName(data.bldg_id);
            bld.buildingLevel = data.lv;
            req.requiredBuildingList.Add(bld);
        }
        mRequirements[buildingId] = req;
    }

    /// <summary>
    /// The new building stands on its plot and counts for its kind; the gold and the materials it
    /// took are gone.
    /// </summary>
    private void ApplyConstruct(MsgBuildingConstruct msg)
    {
        // Id, level and plot come from the reply's building, not from what was requested.
        AddInstance(msg.building);
        NvBuildingInfo info = FindBuildingInfo(msg.building.bldg_id);
        if (info != null)
        {
            // Without info for this kind (no list reply yet), the count is not raised.
            info.count++;
        }
        NvBuildingRequirements req = GetBuildingRequirements(msg.building.bldg_id);
        if (req != null)
        {
            // Each cached material is removed by adding its negated amount (5 needed becomes -5).
            // Without a cached requirement nothing is taken. Gold is not subtracted here; the
            // owner's data is set from the reply.
            NvInventoryProxy inventory = Owner.GetProxy((int)EProxyType.ePT_Inventory) as NvInventoryProxy;
            foreach (NvBuildingRequirements.NvMaterialObj mat in req.requiredMaterialList)
            {
                MaterialAtom atom = new MaterialAtom();
                atom.material_id = mat.materialId;
                atom.amount = -mat.materialAmount;
                inventory.AddOrUpdateOverlappedItem(atom, string.Empty, string.Empty, string.Empty);
            }
        }
        Owner.SetBaseData(msg.owner);
    }
}
