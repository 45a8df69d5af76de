/*
 * PlayMotion looks the motion up in the NvCharacterController singleton, stores it as m_CurMotion
 * with its length scaled by speed, queues its timed events on an NvMotionListener of the same
 * object and, unless it loops, starts a coroutine that sends OnAnimEnd once that length has
 * passed. A serial number lets a newer motion cancel the end message of an older one. MoveTo only
 * sets a target; Update walks there and raises EventOnStop on arrival. HP changes are written into
 * the NvCharacterModule on the same object and then shown by ShowHp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A fighter on screen (no model: its labels stand for it): it plays motions for their configured
/// time and then tells the fighter the motion ended, walks to a spot, and shows hp, hit numbers,
/// the skill used and buff names.
/// </summary>
public class NvCharacterView : MonoBehaviour
{
    public class Motion
    {
        public int m_MotionId;
        public int m_MotionType;
        public float m_Length;
    }

    public delegate void OnStop(int gid);
    public event OnStop EventOnStop;

    public int m_Chargid;
    public int m_CharId;
    public int m_AppearanceId = 1;
    public Appearance m_Appearance;
    public Dictionary<int, Appearance> m_Weapons = new Dictionary<int, Appearance>();
    public Motion m_CurMotion = new Motion();

    public UILabel m_NameLabel;
    public UILabel m_HpLabel;
    public UILabel m_NumLabel;
    public UILabel m_SkillLabel;
    public UILabel m_BuffLabel;
    public float m_MoveSpeed = 400f;
    public Vector3 m_BoundSize = new Vector3(1, 2, 1);

    private Vector3 mTargetPos;
    private bool mMoving = false;
    /// <summary>
    /// Raised by each PlayMotion, and EndMotion reports only if its serial is still current: A
    /// (serial 1, 2 s), then B one second later (serial 2); at 2 s A's coroutine sees 1 != 2 and
    /// sends nothing.
    /// </summary>
    private int mMotionSerial = 0;
    private List<NvParticle> mParticles = new List<NvParticle>();

    public void PlayMotion(int motionId, WrapMode mode, float speed)
    {
        MotionDesc desc = (Singlton.getInstance("NvCharacterController") as NvCharacterController).GetMotion(motionId);
        // A speed of zero or below counts as 1, so the division below never yields infinity or a
        // negative length.
        if (speed <= 0)
            speed = 1f;
        m_CurMotion = new Motion();
        m_CurMotion.m_MotionId = motionId;
        m_CurMotion.m_MotionType = desc != null ? desc.m_MotionType : (int)MotionType.IDLE;
        // Length divided by speed: a 2 s motion at speed 2 lasts 1 s. An unknown id gives type
        // IDLE and length 0.
        m_CurMotion.m_Length = desc != null ? (float)desc.m_Length / speed : 0f;
        // The serial is raised before the null check, so even an unknown motion drops the pending
        // end message of the previous one, and it sends none of its own.
        int serial = ++mMotionSerial;
        if (desc == null)
            return;
        NvMotionListener listener = GetComponent<NvMotionListener>();
        foreach (MotionDesc.MotionEventDesc evt in desc.m_Events)
        {
            if (listener != null)
                listener.AddMotionEvent(new MotionEvent((int)(evt.m_TimeMs / speed), evt.m_Type, 0, 1, evt.m_Param));
        }
        // Looping motions never send OnAnimEnd.
        if (mode != WrapMode.Loop)
            StartCoroutine(EndMotion(serial, m_CurMotion.m_Length));
    }

    private IEnumerator EndMotion(int serial, float length)
    {
        yield return new WaitForSeconds(length);
        if (serial == mMotionSerial)
            gameObject.SendMessage("OnAnimEnd", SendMessageOptions.DontRequireReceiver);
    }

    public float GetCurMotionLength()
    {
        return m_CurMotion.m_Length;
    }

    public void MoveTo(Vector3 pos)
    {
        mTargetPos = pos;
        mMoving = true;
    }

    public Vector3 GetTargetPos()
    {
        return mTargetPos;
    }

    void Update()
    {
        if (!mMoving)
            return;
        transform.position = Vector3.MoveTowards(transform.position, mTargetPos, m_MoveSpeed * Time.deltaTime);
        // MoveTowards lands exactly on the target, so this equality does hold. Clearing mMoving
        // makes EventOnStop fire once per MoveTo.
        if (transform.position == mTargetPos)
        {
            mMoving = false;
            if (EventOnStop != null)
                EventOnStop(m_Chargid);
        }
    }

    public void AddParticle(NvParticle particle)
    {
        particle.m_Owner = this;
        mParticles.Add(particle);
    }

    public Vector3 GetBoundSizes()
    {
        return m_BoundSize;
    }

    public void ShowHp()
    {
        NvCharacterModule module = GetComponent<NvCharacterModule>();
        if (m_HpLabel != null && module != null)
            m_HpLabel.text = "HP " + module.m_CurHp + "/" + module.m_MaxHp + (module.m_CurHp <= 0 ? " down" : "");
    }

    public void OnHpMpUpdata(int deltaHp, int deltaMp)
    {
        NvCharacterModule module = GetComponent<NvCharacterModule>();
        if (module != null)
        {
            // HP stays within 0..max, but MP is not bounded: HP 30 of 100 with delta -50 gives 0,
            // shown as "HP 0/100 down".
            module.m_CurHp = Mathf.Clamp(module.m_CurHp + deltaHp, 0, module.m_MaxHp);
            module.m_CurMp += deltaMp;
        }
        ShowHp();
    }

    public void OnHpMpUpdata(HurtInstance hurt)
    {
        OnHpMpUpdata(hurt.m_DeltaHp, hurt.m_DeltaMp);
    }

    /// <summary>
    /// The number that pops over the fighter.
    /// </summary>
    public void BBattackBegin(string result, int deltaHp)
    {
        if (m_NumLabel == null)
            return;
        if (result == "dodge")
            m_NumLabel.text = "dodge";
        else
            m_NumLabel.text = (result == "critical" ? "critical " : "") + (deltaHp > 0 ? "+" : "") + deltaHp;
    }

    public void BBattackBegin(HurtInstance hurt)
    {
        BBattackBegin(hurt.m_HurtResult, hurt.m_DeltaHp);
    }

    public void OnBuffUp(string text)
    {
        if (m_BuffLabel != null)
            m_BuffLabel.text = text;
    }

    public void SetSkillNameText(string name)
    {
        if (m_SkillLabel != null)
            m_SkillLabel.text = name;
    }

    public void OnHurt(HurtInstance hurt)
    {
        // Only the first hit speed is used; with no array the speed is 1.
        PlayMotion(hurt.m_HitMotion, WrapMode.Once, hurt.m_HitSpeed != null ? hurt.m_HitSpeed[0] : 1f);
    }

    public void OnParry(HurtInstance hurt)
    {
        // A parry plays the same hit motion as a hurt.
        OnHurt(hurt);
    }

    public void OnDead()
    {
        PlayMotion(1003, WrapMode.Once, 1f);
        ShowHp();
    }
}
