/*
 * Plays the result animation after a character is upgraded: it shows the level and seal points
 * before and after, then runs the experience bar, the points bar and five attribute bars one after
 * another. Play seeds the panel and sets mState to 0. Update then advances a state machine in
 * which positive states start a step and negative states wait for an iTween tween, whose
 * completion callback moves to the next positive state. After the points bar, the attribute
 * contexts built by Prepare are consumed in order: each NvUIAttrAnimate finish event starts the
 * next, and the last one clears mPlaying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NvUILineageSuccess : NvUIBase
{
    public NvUIAttrAnimate[] mAttrbuites;
    public NvUIImage mImgProtrait;
    public NvUIImage mImgProtraitFrame;
    public NvUIImage mImgProtraitRank;

    public NvUIProgressBar mPBExp;
    public NvUIProgressBar mPBPts;
    
    public NvUILabel mLblLevelFrom;
    public NvUILabel mLblLevelTo;
    public NvUILabel mLblPtsFrom;
    public NvUILabel mLblPtsTo;

    public UILabel mStaticLevel;
    public UILabel mStaticSealPower;

    private NvFormingProxy.FormingCharacter mFromChr;
    private NvFormingProxy.FormingCharacter mToChr;    
  
    private bool mPlaying = false;
    private bool mInited = false;

    /// <summary>
    /// Start value for the next tween: exp for the experience steps and pts for the points step. It
    /// is reset to 0 when the bar wraps after a level-up.
    /// </summary>
    private int mCurrentVal;
    
    /// <summary>
    /// Queue of the five attribute steps in STR, WIZ, DEF, RES, DEX order; entries are removed from
    /// the front as each one starts.
    /// </summary>
    private List<AttrContext> mAttrCtxList = new List<AttrContext>();

    private int mCurrentAttrIndex = 0;

    public float mInterval = 0.01f; // 秒
    public int mStep = 1;

    /// <summary>
    /// 0 start, 1 fill exp to the old maximum, 2 fill exp to the new value, 3 start points, 4 fill
    /// points, 5 start attributes, 6 attributes running; -1, -2 and -4 wait for the tweens of steps
    /// 1, 2 and 4.
    /// </summary>
    private int mState = 0;

    private class AttrContext
    {
        public int fromValue;
        public int toValue;
        public int maxValue;
    }

    private bool setVisibleCallback(Transform tr, object args)
    {
        bool flag = (bool)args;

        NvUIBase uib = tr.GetComponent<NvUIBase>();
        if (uib != null)
        {
            uib.setVisible(flag);
            return true;
        }

        if (tr.collider != null)
        {
            tr.collider.enabled = flag;
        }
        tr.gameObject.active = flag;
        return false;
    }

    public override void setVisible(bool flag)
    {
        base.setVisible(flag);
        Utility.enumWidgets(transform, new Utility.widgetCallback(setVisibleCallback), flag);
    }

    public void Play(NvFormingProxy.FormingCharacter fromChr, NvFormingProxy.FormingCharacter toChr)
    {
        if (!mPlaying)
        {
            // The call is ignored while a play is running, when either character is null, or when
            // both arguments are the same object.
            if (fromChr != null && toChr != null && fromChr != toChr)
            {
                mPlaying = true;
                mFromChr = fromChr;
                mToChr = toChr;
                // Init subscribes to the finish events, so running it only once keeps a repeated
                // Play from subscribing twice.
                if (!mInited)
                {
                    mInited = true;
                    Init();
                }
                
                Prepare();

                // Prepare always queues five contexts, so mAttrbuites needs at least five entries
                // for this loop and for Prepare itself.
                for (int i = 0; i < mAttrCtxList.Count; ++i)
                {
                    mAttrbuites[i].mPBAttr.Value = 0;
                    mAttrbuites[i].ShowPtsPanel(false);
                    mAttrbuites[i].mStaticLblPtsFull.setVisible(false);
                }

                mImgProtrait.spriteName = mToChr.protraitName;
                mImgProtraitFrame.spriteName = Utility.School2SpriteName(mToChr.school);
                mImgProtraitRank.spriteName = Utility.Rank2SpriteName(mToChr.rank);

                mLblLevelFrom.text = "[000000]" + mFromChr.characterLv;
                if (mFromChr.characterLv != mToChr.characterLv)
                {
                    mLblLevelTo.text = "[00ff00]" + mToChr.characterLv;
                }
                else
                {
                    mLblLevelTo.text = "[000000]" + mToChr.characterLv;
                }

                // Pts stuffs
                mLblPtsFrom.text = "[000000]" + mFromChr.pts;
                if (mFromChr.pts != mToChr.pts)
                {
                    mLblPtsTo.text = "[00ff00]" + mToChr.pts;
                }
                else
                {
                    mLblPtsTo.text = "[000000]" + mToChr.pts;
                }

                mPBPts.valueText = string.Empty;
                // The points bar scales to the new maximum and starts empty; state 4 later fills
                // it from the old points to the new ones.
                mPBPts.MaxValue = mToChr.max_pts;
                mPBPts.Value = 0;
                if(mFromChr.pts > mToChr.max_pts)
                {
                    Utility.DebugLog("################# American, FUCK ya!");
                }

                // The experience bar first uses the old maximum, because a level-up fills it to
                // that maximum before switching to the new one.
                mPBExp.MaxValue = mFromChr.max_exp;
                mPBExp.Value = 0;
                mState = 0;
                // Then goes into Update()
            }
        }
    }

    private void StartExpAnimation()
    {
        // Only one wrap is animated: a gain of several levels still fills the bar once to the old
        // maximum and then from 0 to the new exp.
        if (mFromChr.characterLv < mToChr.characterLv)
        {
            mState = 1;
        }
        else
        {
            mState = 2;
        }

        mCurrentVal = mFromChr.exp;
    }

    private void StartPtsAnimation()
    {
        mCurrentVal = mFromChr.pts;
        mState = 4;
    }

    /// <summary>
    /// Pops the first context and plays it on attribute 0; the later ones are started by
    /// OnAttrAnimateFinish.
    /// </summary>
    private void StartAttrAnimation()
    {
        mCurrentAttrIndex = 0;       
        AttrContext ac = mAttrCtxList[0];
        mAttrCtxList.RemoveAt(0);
        mAttrbuites[mCurrentAttrIndex].Play(ac.fromValue, ac.toValue, ac.maxValue);
        mState = 6;
    }

    /// <summary>
    /// Receives each tween value by name through iTween's onupdate. The state tells which bar the
    /// value belongs to; in any other state the value is dropped.
    /// </summary>
    private void UpdateProgressbar(float val)
    {
        if (mState == -1 || mState == -2)
        {
            mPBExp.Value = val;
        }
        else if (mState == -4)
        {
            mPBPts.Value = val;
        }
    }

    private void OnProgressAnimationDone()
    {
        // After the wrap to the old maximum, the bar restarts at 0 with the new maximum, and state
        // 2 fills it to the new exp.
        if (mState == -1)
        {
            mCurrentVal = 0;
            mPBExp.MaxValue = mToChr.max_exp;
            mState = 2;
        }
        else if (mState == -2)
        {
            mState = 3;
        }
        else if (mState == -4)
        {
            mState = 5;
            // When the new points reach the maximum, the bar shows the full hint in place of its
            // value text.
            if (mToChr.pts >= mToChr.max_pts)
            {
                NvLocalizationManager man = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
                mPBPts.valueText = "[000000]" + man.GetValue("PtsIsFull");
            }
        }
    }

    private void Update()
    {
        // Negative states and state 6 do nothing here, so Update waits for the tween and attribute
        // callbacks to move the state on.
        if (mPlaying)
        {
            if (mState == 0)
            {
                mPBExp.Value = 0;
                mPBPts.Value = 0;
                StartExpAnimation();
            }
            else if (mState == 1)
            {
                // The tween runs on this GameObject and calls UpdateProgressbar and
                // OnProgressAnimationDone by name, so renaming either breaks the chain. The state
                // turns negative at once so the next frame does not start a second tween.
                Hashtable ht = iTween.Hash(
					"from", mCurrentVal, 
					"to", mFromChr.max_exp, 
					"time", 0.2f,
                    "easetype", iTween.EaseType.linear,
					"onupdate", "UpdateProgressbar",
                    "oncompletetarget", base.gameObject,
					"oncomplete", "OnProgressAnimationDone");

                iTween.ValueTo(this.gameObject, ht);
                
                mState = -1;
            }
            else if (mState == 2)
            {
                Hashtable ht = iTween.Hash(
                    "from", mCurrentVal, 
					"to", mToChr.exp, 
					"time", 0.2f,
                    "easetype", iTween.EaseType.linear,
					"onupdate", "UpdateProgressbar",
                    "oncompletetarget", base.gameObject,
					"oncomplete", "OnProgressAnimationDone");

                iTween.ValueTo(this.gameObject, ht);

                mState = -2;
            }
            else if (mState == 3)
            {
                StartPtsAnimation();
            }
            else if (mState == 4)
            {
                Hashtable ht = iTween.Hash(
					"from", mCurrentVal, 
					"to", mToChr.pts, 
					"time", 0.2f,
                    "easetype", iTween.EaseType.linear,
					"onupdate", "UpdateProgressbar",
                    "oncompletetarget", base.gameObject,
					"oncomplete", "OnProgressAnimationDone");

                iTween.ValueTo(this.gameObject, ht);

                mState = -4;
            }
            else if (mState == 5)
            {
                StartAttrAnimation();
            }
        }
    }

    private void Prepare()
    {
        NvLocalizationManager locMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        mStaticLevel.text = locMgr.GetValue("Level");
        mStaticSealPower.text = locMgr.GetValue("SealPower");
        mAttrbuites[0].mStaticLabel.text = locMgr.GetValue("STR");
        mAttrbuites[1].mStaticLabel.text = locMgr.GetValue("WIZ");
        mAttrbuites[2].mStaticLabel.text = locMgr.GetValue("DEF");
        mAttrbuites[3].mStaticLabel.text = locMgr.GetValue("RES");
        mAttrbuites[4].mStaticLabel.text = locMgr.GetValue("DEX");
        foreach (NvUIAttrAnimate attrAim in mAttrbuites)
        {
            attrAim.mStaticLblPtsFull.text = locMgr.GetValue("PtsIsFull");
        }

        // Both ends of each attribute come from mToChr, from the o_ field to the t_ field, and all
        // five share single_max_pts as their bar maximum.
        mAttrCtxList.Clear();
        AttrContext ac = null;
        
        ac = new AttrContext();
        ac.fromValue = mToChr.o_str;
        ac.toValue = mToChr.t_str;
        ac.maxValue = mToChr.single_max_pts;
        mAttrCtxList.Add(ac);

        ac = new AttrContext();
        ac.fromValue = mToChr.o_wiz;
        ac.toValue = mToChr.t_wiz;
        ac.maxValue = mToChr.single_max_pts;
        mAttrCtxList.Add(ac);

        ac = new AttrContext();
        ac.fromValue = mToChr.o_def;
        ac.toValue = mToChr.t_def;
        ac.maxValue = mToChr.single_max_pts;
        mAttrCtxList.Add(ac);

        ac = new AttrContext();
        ac.fromValue = mToChr.o_res;
        ac.toValue = mToChr.t_res;
        ac.maxValue = mToChr.single_max_pts;
        mAttrCtxList.Add(ac);

        ac = new AttrContext();
        ac.fromValue = mToChr.o_dex;
        ac.toValue = mToChr.t_dex;
        ac.maxValue = mToChr.single_max_pts;
        mAttrCtxList.Add(ac);
    }

    private void Init()
    {
        foreach (NvUIAttrAnimate attrAim in mAttrbuites)
        {
            attrAim.eventOnFinish += OnAttrAnimateFinish;
        } 
    }

    private void OnAttrAnimateFinish(object sender, object context)
    {
        // mCurrentAttrIndex follows the queue: the n-th popped context plays on attribute n,
        // matching Prepare's order.
        ++mCurrentAttrIndex;
        if (mAttrCtxList.Count > 0)
        {
            AttrContext ac = mAttrCtxList[0];
            mAttrCtxList.RemoveAt(0);
            mAttrbuites[mCurrentAttrIndex].Play(ac.fromValue, ac.toValue, ac.maxValue);
        }
        else
        {
            // An empty queue ends the whole play, so Play will accept its next call.
            mPlaying = false;
        }
    }

    /// <summary>
    /// Stops the bars' tween, which runs on the panel's own object, and every attribute animation
    /// so that no callback arrives after closing.
    /// </summary>
    public void OnClose()
    {
        
        // notice tutorial close
        NvTutorial tutorial = NvTutorialManager.getInstance().CurrentTutorial;
        
        if (tutorial != null)
        {
            tutorial.TutorialCloseInherit();
        }
        
        setVisible(false);
        // With mPlaying false, Update stops advancing. mState keeps its value, but Play resets it
        // to 0.
        mPlaying = false;

        iTween itw = GetComponent<iTween>();
        if (itw != null)
        {
            Destroy(itw);
        }

        itw = mPBPts.GetComponent<iTween>();
        if (itw != null)
        {
            Destroy(itw);
        }
        
        foreach (NvUIAttrAnimate attrAim in mAttrbuites)
        {
            attrAim.Stop();
        }
    }
}
