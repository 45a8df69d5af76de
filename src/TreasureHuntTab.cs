/*
 * Builds the ranked rival list from the challenge billboard. Each enable takes the current
 * player's billboard proxy, registers this screen as its listener and requests the billboard.
 * OnPlayerDataOk then rebuilds every card from scratch and stacks the cards downward by
 * mCellHeight. OnDisable removes the listener that OnEnable added.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ranked rivals screen: each time it is shown it asks the challenge billboard (15001) and
/// makes one card per rival in rank order, the top three as NvBestRivalFrame (these can open the
/// rival's detail screen, which hides this screen meanwhile).
/// </summary>
public class TreasureHuntTab : NvUIBase, IPlayerDataListener
{
    public Camera mCamera;
    public Transform mRivalList;
    public GameObject mBestRivalFramePrefab;
    public GameObject mRivalFramePrefab;
    public float mCellHeight = 100f;

    private NvChallengeBillboardProxy mBillboardProxy;
    private List<GameObject> mFrames = new List<GameObject>();

    void OnEnable()
    {
        NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
        // With no current player nothing is requested, and mBillboardProxy keeps whatever it held
        // before.
        if (player == null)
        {
            return;
        }
        mBillboardProxy = player.GetProxy((int)NvProxy.EProxyType.ePT_ChallengeBillboard) as NvChallengeBillboardProxy;
        // Registering before the request lets OnPlayerDataOk receive the reply to it.
        mBillboardProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHALLENGE_BILLBOARD, this);
        mBillboardProxy.RequestBillboard();
    }

    void OnDisable()
    {
        if (mBillboardProxy != null)
        {
            mBillboardProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHALLENGE_BILLBOARD, this);
        }
    }

    public void SetCameraEnable(bool enable)
    {
        if (mCamera != null)
        {
            mCamera.enabled = enable;
        }
    }

    public void SetActive(bool active)
    {
        gameObject.active = active;
    }

    public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
    {
        // Old cards are destroyed first, so a repeated reply replaces the list instead of stacking
        // duplicates.
        foreach (GameObject frame in mFrames)
        {
            Destroy(frame);
        }
        mFrames.Clear();

        List<FriendBase> rivals = new List<FriendBase>(mBillboardProxy.RivalList);
        // The copy is sorted by ascending rank, leaving the proxy's own list untouched. For
        // example, ranks 5, 1, 3 give cards in the order 1, 3, 5.
        rivals.Sort(delegate(FriendBase a, FriendBase b) { return a.rank.CompareTo(b.rank); });
        foreach (FriendBase rival in rivals)
        {
            // Only ranks 1 to 3 use the best-rival prefab. A rank of 0 or below uses the plain
            // one.
            bool best = rival.rank >= 1 && rival.rank <= 3;
            GameObject obj = Utility.Instantiate(best ? mBestRivalFramePrefab : mRivalFramePrefab) as GameObject;
            obj.name = "Rival" + mFrames.Count;
            obj.transform.parent = mRivalList;
            // mFrames.Count is still the card's index here, so the third card (index 2) sits at y
            // = -200 with the default cell height of 100.
            obj.transform.localPosition = new Vector3(0f, -mFrames.Count * mCellHeight, 0f);
            mFrames.Add(obj);

            // Both prefabs must carry NvRivalFrame, and the best one also needs NvBestRivalFrame,
            // or GetComponent returns null and the call throws.
            obj.GetComponent<NvRivalFrame>().SetRivalInfo(rival, mBillboardProxy.PlayerRank);
            if (best)
            {
                obj.GetComponent<NvBestRivalFrame>().SetBestRivalInfo(rival.rank);
            }
        }
    }

    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
    {
        Utility.DebugLogWarning("TreasureHuntTab: billboard failed: " + errMessage);
    }
}
