using System.Collections.Generic;
using UnityEngine;

public enum fightstate { idle, prepare, move, fight, returnhome, hurt }

public enum SkillState { SS_BEFORE, SS_BINGO }

public enum BuffState { BF_NONE, BF_BEFORE, BF_ACTION, BF_WAIT, BF_OVER }

public enum MotionType { IDLE, ATTACK, HURT, DEAD, PREPARE, WIN }

public enum BattleMode { DungeonBattle, TrainBattle, PkBattle, TreasureHunt, FriendPk, ChanllegeInRaidBoss, InHome }

/// <summary>
/// A skill as the battle data file describes it: its effects (pre, go, hit), motions, sounds,
/// speeds ([0] motion, [1] effect) and camera shock.
/// </summary>
public class SkillDesc
{
    public int m_SkillId;
    public string m_SkillName;
    public string m_IconRes;
    public int m_SkillType;
    public int m_PreEfx;
    public int m_GoEfx;
    public int m_HitEfx;
    public int m_PreMotion;
    public int m_GoMotion;
    public int m_HitMotion;
    public string m_PreAudio;
    public double m_FightMoveSpeed;
    public double m_HitPosOffset;
    public bool m_NeedAttackMove;
    public string m_CameraEfx;
    public CameraShock m_CameraShock;
    public double[] m_PreSpeed;
    public double[] m_GoSpeed;
    public double[] m_HitSpeed;

    public class CameraShock
    {
        public ShockDir m_Dir;
        public int m_Time;
        public bool m_IsPhoneShock;
    }

    public class ShockDir
    {
        public double x;
        public double y;
        public double z;

        public Vector3 ToVector3()
        {
            return new Vector3((float)x, (float)y, (float)z);
        }
    }

    public float[] GetRreSpeed() { return Speeds(m_PreSpeed); }
    public float[] GetGoSpeed() { return Speeds(m_GoSpeed); }
    public float[] GetHitSpeed() { return Speeds(m_HitSpeed); }
    public float GetHitPosOffset() { return (float)m_HitPosOffset; }
    public float GetMoveSpeed() { return (float)m_FightMoveSpeed; }
    public bool IsNeedAttackMove() { return m_NeedAttackMove; }

    /// <summary>
    /// Speeds not given are 1.
    /// </summary>
    public static float[] Speeds(double[] speeds)
    {
        float[] result = { 1f, 1f };
        for (int i = 0; speeds != null && i < speeds.Length && i < 2; i++)
            result[i] = (float)speeds[i];
        return result;
    }
}

/// <summary>
/// A buff: its name, the effects when it starts (attack) and when it acts (action), and motions.
/// </summary>
public class BuffDesc
{
    public int m_BuffId;
    public string m_BuffName;
    public int m_AttackEfx;
    public int m_ActionEfx;
    public int m_BeginMotion;
    public int m_ActionHurtMotion;
    public double m_BeginSpeed = 1;
    public double m_ActionSpeed = 1;
    public double[] m_HitSpeed;

    public float GetBeginSpeed() { return (float)m_BeginSpeed; }
    public float GetActionSpeed() { return (float)m_ActionSpeed; }
    public float[] GetHitSpeed() { return SkillDesc.Speeds(m_HitSpeed); }
}

/// <summary>
/// An effect: how long it lasts, whether it loops or ends by itself, where it goes (type 0/1 an
/// area, 2 one box) and the effects it adds.
/// </summary>
public class EfxDesc
{
    public int m_EfxId;
    public bool m_Is3dEfx;
    public int m_EfxType;
    public int m_OneBoxMoveType;
    public bool m_FinishMySelf = true;
    public bool m_Loop;
    public double m_Time = 0.5;
    public int m_Layer;
    public List<NvEfxEvent> m_EventList = new List<NvEfxEvent>();

    public bool IsFinishMySelf()
    {
        return m_FinishMySelf;
    }
}

public class NvEfxEvent
{
    public AddEfx m_AddEfx;

    public class AddEfx
    {
        public int m_EfxId;
    }
}

/// <summary>
/// A motion: its type, how long it plays at speed 1, and the events it raises on the way
/// (type 1 the go effect, 2 the hit, 5 a buff's name).
/// </summary>
public class MotionDesc
{
    public int m_MotionId;
    public int m_MotionType;
    public double m_Length = 1;
    public List<MotionEventDesc> m_Events = new List<MotionEventDesc>();

    public class MotionEventDesc
    {
        public int m_TimeMs;
        public int m_Type;
        public int m_Param;
    }
}

public class Appearance
{
    public int m_CharId;
    public int m_AppearanceId;
    public int m_CharaType;
    public int m_WeaponType;
}
