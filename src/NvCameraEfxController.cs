using UnityEngine;

/// <summary>
/// A skill's camera effect (no camera here: it only records the effect in use) and its reset.
/// </summary>
public class NvCameraEfxController : Singlton
{
    public string m_CurCameraEfx;

    public void SetCameraEfx(SkillInstance skill)
    {
        m_CurCameraEfx = skill.m_Desc.m_CameraEfx;
    }

    public void ResetCameraEfxAndVisablePlayer()
    {
        m_CurCameraEfx = null;
    }
}
