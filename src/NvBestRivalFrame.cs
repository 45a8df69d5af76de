/*
 * Shows a top-ranked rival entry with metal-coloured case sides and opens a rival detail scene on
 * demand. SetBestRivalInfo clears the detail flag, sets the rank number and picks the case sprite.
 * OnShowDetail builds a BattleHistoryRecord from the inherited data, stores it in two static
 * fields and requests Scene_Rival. When that load reports back, a coroutine waits for the
 * NvRivalSceneDialog, hides the TreasureHuntTab found in Awake and hooks the dialog's close
 * events. Those events restore the tab and clear the flag so the detail can be opened again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LitJson;

public class NvBestRivalFrame : NvRivalFrame
{
    public NvUIImage mCaseSideLeft;
    public NvUIImage mCaseSideRight;
    public UIButton mBtnExamine;

    /// <summary>
    /// Set while a detail scene is loading or open, so repeated clicks do not request the scene
    /// again until the dialog's end event or SetBestRivalInfo clears it.
    /// </summary>
    private bool mIsShowingDetail = false;
    TreasureHuntTab m_TreasureHuntab;

    //------------------------------------------------------------------------
    void Awake()
    {
        this.m_TreasureHuntab = FindObjectOfType(typeof(TreasureHuntTab)) as TreasureHuntTab;
    }

    //------------------------------------------------------------------------
    public void SetBestRivalInfo(int rank)
    {
        // If any case or button reference is missing, nothing is changed, including the rank
        // number and the detail flag.
        if (this.mCaseSideLeft == null || this.mCaseSideRight == null || this.mBtnExamine == null)
        {
            return;
        }

        this.mIsShowingDetail = false;

        this.mRivalRank.mNumber = rank;
        // Rank 1 and every rank outside 1 to 3 keep the gold name. Ranks 4 and up hide the sides
        // anyway, but rank 0 or a negative rank passes the rank <= 3 test and shows gold sides.
        string caseSpriteName = "gold";
        if (rank == 1)
        {
            caseSpriteName = "gold";
        }
        else if (rank == 2)
        {
            caseSpriteName = "silver";
        }
        else if (rank == 3)
        {
            caseSpriteName = "copper";
        }
        this.mCaseSideLeft.spriteName = caseSpriteName;
        this.mCaseSideRight.spriteName = caseSpriteName;

        if (rank <= 3)
        {
            this.mCaseSideLeft.setVisible(true);
            this.mCaseSideRight.setVisible(true);
        }
        else
        {
            this.mCaseSideLeft.setVisible(false);
            this.mCaseSideRight.setVisible(false);
        }
    }

    //------------------------------------------------------------------------
    private void OnShowDetail()
    {
        if (this.mIsShowingDetail == false)
        {
            this.mIsShowingDetail = true;
            SceneManager sceneMgr = Singlton.getInstance("SceneManager") as SceneManager;
            BattleHistoryRecord rival = new BattleHistoryRecord();
            rival.player_id = this.data.player_id;
            rival.nickname = this.data.nickname;
            rival.lv = this.data.lv;

            // Both static fields get the same record before AddScene runs, so it is in place when
            // the scene is requested.
            NvRivalSceneView.mRival = rival;
            NvRivalScenePetView.mRival = rival;
            sceneMgr.AddScene("Scene_Rival", OnSceneLoaded, true);
        }
    }

    //------------------------------------------------------------------------
    private void HandleRivaleventOnDlgEnd()
    {
        this.mIsShowingDetail = false;
    }

    //------------------------------------------------------------------------
    private void HandleRivaleventOnDlgBeginClose()
    {
        m_TreasureHuntab.SetCameraEnable(true);
        m_TreasureHuntab.SetActive(true); 
    }

    //------------------------------------------------------------------------
    private void OnSceneLoaded(string name)
    {
        StartCoroutine(WaitToAddEvtEnd());
    }

    //------------------------------------------------------------------------
    IEnumerator WaitToAddEvtEnd()
    {
        // Yielding a plain value resumes the coroutine on the next frame, so this polls once per
        // frame until a dialog exists.
        while (FindObjectOfType(typeof(NvRivalSceneDialog)) == null)
        {
            yield return 1;
        }

        m_TreasureHuntab.SetCameraEnable(false);
        m_TreasureHuntab.SetActive(false);

        NvRivalSceneDialog rivalDlg = FindObjectOfType(typeof(NvRivalSceneDialog)) as NvRivalSceneDialog;

        // Removing each handler before adding it keeps a single subscription even if the scene
        // loads again and the same dialog is found once more.
        rivalDlg.eventOnDlgEnd -= this.HandleRivaleventOnDlgEnd;
        rivalDlg.eventOnDlgEnd += this.HandleRivaleventOnDlgEnd;
        
        rivalDlg.eventOnDlgBeginClose -= this.HandleRivaleventOnDlgBeginClose;
        rivalDlg.eventOnDlgBeginClose += this.HandleRivaleventOnDlgBeginClose;
    }

    //------------------------------------------------------------------------
}
