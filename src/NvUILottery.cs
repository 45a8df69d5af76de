/*
 * Runs the gacha door sequence: the doors open and close a set number of times over a randomly
 * chosen ninja shadow, then either a congratulation scene is loaded or the play ends at once. Play
 * picks the door skin and starts "door_out". Update watches the Animation component and, when a
 * clip ends, calls OnDoorOpen or OnDoorClose according to state, while lazyUpdateImpl waits
 * mPendingPlayThreshold seconds between a close and the next opening. eventOnStart is raised when
 * a play starts, and eventOnEnd when OnCongratulationDone runs, either directly or from the
 * congratulation scene's callback.
 */
using UnityEngine;

public class NvUILottery : NvUIBase
{
    private const float fOriginDoorOffset = 125.2f; // 门的初始偏移
    public NvUIGroup    mLotteryBGGroup;
    public NvUIImage    mLotteryLeftDoor;
    public NvUIImage    mLotteryRightDoor;
    public NvUIImage    mNinjaShadow;
    public NvUITexture  mBackground;
    public NvUIImage[]  mLotteryElems;  // 所有开门时关闭的元素

    public int          mLotteryTimes = 3;  // 开门次数
    public float        mPendingPlayThreshold = 0.2f;   // 关门到播放开门动画的等待时间
    
    private bool        mPlaying;
    private int         mCounter;
    private int         mPrevRandIndex = 1;
    private float       mTicks;
    private bool        mPendingPlay;
    private int         state = -1; // -1:stop 0:door_open 1:door_close
	private bool 		m_IsContinuous;  // 是否连抽
    private NvFormingProxy.FormingCharacter m_gachaChara;
    public event		OnElementTriggered eventOnStart;
    public event		OnElementTriggered eventOnEnd;

    /// <summary>
    /// Tints the door elements and background gray when covered and white otherwise; null entries
    /// are skipped.
    /// </summary>
    public void ShowCover(bool flag)
    {
        UnityEngine.Color color = flag ? UnityEngine.Color.gray : UnityEngine.Color.white;
        foreach (NvUIImage image in mLotteryElems)
        {
            if (image != null)
            {
                image.spriteColor = color;
            }
        }
        
        if (mBackground != null)
        {
            mBackground.MatColor = color;
        }
    }

    public override void setVisible(bool flag)
    {
        base.setVisible(flag);
        
        if (mLotteryBGGroup != null)
        {
            mLotteryBGGroup.setVisible(flag);
        }
        
        if (mLotteryLeftDoor != null)
        {
            mLotteryLeftDoor.setVisible(flag);
        }
        
        if (mLotteryRightDoor != null)
        {
            mLotteryRightDoor.setVisible(flag);
        }
    }

    public void Play(NvFormingProxy.FormingCharacter gachaChara, int type = 0,bool isContinuous = false)
    {
        // The continuous flag is stored even while a play is running, so a call during play only
        // changes how the current play ends.
        m_IsContinuous = isContinuous;
        if (!mPlaying)
        {
            mPlaying = true;
            setVisible(true);
            ShowCover(false);
            
            animation.enabled = true;
            mCounter = 0;
            state = 0;

            m_gachaChara = gachaChara;
            
            if (eventOnStart != null)
                eventOnStart(this, null);

            // Any type other than 0 selects the gold skin.
            if (type == 0)  // 普通门
            {
                mBackground.TextureResName = "UI Prefabs/GachaDoor/bg_normal";
                mLotteryLeftDoor.spriteName = "LeftDoor";
                mLotteryRightDoor.spriteName = "RightDoor";
            }
            else            // 金色门
            {
                mBackground.TextureResName = "UI Prefabs/GachaDoor/bg_gold";
                mLotteryLeftDoor.spriteName = "LeftDoor1";
                mLotteryRightDoor.spriteName = "RightDoor1";
            }
            
            ApplyNinjaShadow();
            animation.Play("door_out");
        }
    }

    private void Update()
    {
        if (mPlaying)
        {
            // A state step runs only once the current clip has finished; state -1, used while
            // waiting to reopen, does nothing here.
            if (!animation.isPlaying)
            {
                if (state == 0)
                {
                    OnDoorOpen();
                }
                else if (state == 1)
                {
                    OnDoorClose();
                }
            }
        }
        lazyUpdate();
    }

    private void ApplyNinjaShadow()
    {
        if (mNinjaShadow != null)
        {
            int index = 1;
            // Random.Range with int bounds excludes 5, so the index is 1 to 4. It is rerolled
            // until it differs from the previous one, and because mPrevRandIndex starts at 1, the
            // first shadow is 2, 3 or 4.
            do
            {
                index = UnityEngine.Random.Range(1, 5);
            }
            
            while (index == mPrevRandIndex);
            
            mPrevRandIndex = index;
            mNinjaShadow.spriteName = "shadow" + index;
        }
    }

    private void PlayCongratulation(bool isContinuous = false)
    {
		m_IsContinuous = isContinuous;
        // The scene is loaded for rank 2, 3 or 4 of any type, for a rank 1 pet, or for any
        // continuous draw; otherwise the play ends at once. A null character reaches the scene
        // only on a continuous draw.
        if (m_gachaChara != null && (m_gachaChara.rank == 3 || m_gachaChara.rank == 4 || m_gachaChara.rank == 2))
        {
            (Singlton.getInstance("SceneManager") as SceneManager).AddScene("CongratulateScene", new SceneLoadItem.delegateCallBack(OnSceneloaded), false);
        }
        else if(m_gachaChara != null && m_gachaChara.charaType  == (int)NvPlayerData.NvCharaAttrData.ECharaType.ect_Pet && m_gachaChara.rank == 1)
        {
            (Singlton.getInstance("SceneManager") as SceneManager).AddScene("CongratulateScene", new SceneLoadItem.delegateCallBack(OnSceneloaded), false);
        }
		else
        {
            if (m_IsContinuous)
            {
                (Singlton.getInstance("SceneManager") as SceneManager).AddScene("CongratulateScene", new SceneLoadItem.delegateCallBack(OnSceneloaded), false);
            }
            else
            {
                OnCongratulationDone();
            }
        }
    }

    private void OnCongratulationDone()
    {
        mPlaying = false;
        if (eventOnEnd != null)
            eventOnEnd(this, null);
    }
    
    /// <summary>
    /// Subscribes to the controller's callback so the play ends when the scene finishes, then sets
    /// the banner type. A character that fits no case, such as a rank 1 chara on a continuous draw,
    /// leaves the type as the controller already has it.
    /// </summary>
    private void OnSceneloaded(string SceneName)
    {
        if (SceneName == "CongratulateScene")
        {
            var congrat = GameObject.Find("Congratulation");
            var ctl = congrat.GetComponent<CongratulateController>();
            ctl.mOnCallBack += OnCongratulationDone;
            if (m_gachaChara == null)
            {
                if (m_IsContinuous)
                {
                    ctl.SetType(CongratulateController.CongratulateType.E_JITI);
                }
            }
            else
            {
                if (m_gachaChara.charaType == (int)NvPlayerData.NvCharaAttrData.ECharaType.ect_Chara)//武将
                {
                    switch (m_gachaChara.rank)
                    {
                        case 2:
                            ctl.SetType(CongratulateController.CongratulateType.E_SHANG);
                            break;
                        case 3:
                            ctl.SetType(CongratulateController.CongratulateType.E_DI);
                            break;
                        case 4:
                            ctl.SetType(CongratulateController.CongratulateType.E_TIAN);
                            break;
                    }
                }
                else if (m_gachaChara.charaType == (int)NvPlayerData.NvCharaAttrData.ECharaType.ect_Pet)//忍兽
                {
                    switch (m_gachaChara.rank)
                    {
                        case 1:
                            ctl.SetType(CongratulateController.CongratulateType.E_ZHONGSHOU);
                            break;
                    }
                }
            }
        }
    }

    private void OnDoorOpen()
    {
        // Each close increments mCounter, so with mLotteryTimes 3 the doors open four times and
        // close three times. After the fourth opening mCounter is 3 and the sequence ends.
        if (mCounter < mLotteryTimes)
        {
            animation.Play("door_in");
            state = 1;
            ++mCounter;
        }
        else
        {
            state = -1;
            animation.enabled = false;
            PlayCongratulation(m_IsContinuous);
        }
    }

    /// <summary>
    /// Stops the clip and arms the timer; state -1 keeps Update from acting until lazyUpdateImpl
    /// reopens the doors.
    /// </summary>
    private void OnDoorClose()
    {
        ApplyNinjaShadow();
        animation.Stop();
        mTicks = 0;
        mPendingPlay = true;
        state = -1;
    }

    protected override void lazyUpdateImpl()
    {
        if (mPlaying && mPendingPlay)
        {
            // mTicks adds Time.deltaTime on each call, and the doors reopen once it passes the
            // threshold, 0.2 seconds by default.
            mTicks += UnityEngine.Time.deltaTime;
            if (mTicks > mPendingPlayThreshold)
            {
                mPendingPlay = false;
                state = 0;
                animation.Play("door_out");
            }
        }
    }
}
