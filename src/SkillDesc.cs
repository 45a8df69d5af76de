/*
 * Holds a skill's settings as plain public fields. Getters turn them into the float values Unity
 * uses: the double fields are narrowed to float, and each phase's speed array goes through Speeds,
 * which always returns a fresh two-element float array. The nested CameraShock and ShockDir
 * classes hold the camera shock, and ShockDir converts its doubles to a Vector3.
 */
using UnityEngine;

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
            // Each double coordinate is narrowed to float, so very precise values lose some
            // digits.
            return new Vector3((float)x, (float)y, (float)z);
        }
    }

    /// <summary>
    /// The three phase getters share Speeds, so a missing or short array still yields two usable
    /// speeds. GetRreSpeed reads m_PreSpeed.
    /// </summary>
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
        // Slots start at 1 and are overwritten only by the entries given. For example, null gives
        // {1, 1}, {0.5} gives {0.5, 1}, and {2, 3, 4} gives {2, 3} with the third entry ignored.
        float[] result = { 1f, 1f };
        for (int i = 0; speeds != null && i < speeds.Length && i < 2; i++)
            result[i] = (float)speeds[i];
        return result;
    }
}
