using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The characters and motions of the battle data file: which chara a job and gender play, and
/// each motion's type, length and events.
/// </summary>
public class NvCharacterController : Singlton
{
    public class JobChara
    {
        public int school;
        public int gender;
        public int chara_id;
    }

    private Dictionary<int, MotionDesc> mMotions = new Dictionary<int, MotionDesc>();
    private List<JobChara> mJobCharas;

    void Awake()
    {
        foreach (MotionDesc motion in NvSkillController.LoadTable<MotionDesc>("motions"))
            mMotions[motion.m_MotionId] = motion;
        mJobCharas = NvSkillController.LoadTable<JobChara>("job_charas");
    }

    public MotionDesc GetMotion(int motionId)
    {
        MotionDesc motion;
        mMotions.TryGetValue(motionId, out motion);
        return motion;
    }

    public int GetCharaIdByJobAndGender(int school, int gender)
    {
        foreach (JobChara jc in mJobCharas)
        {
            if (jc.school == school && jc.gender == gender)
                return jc.chara_id;
        }
        return 0;
    }
}
