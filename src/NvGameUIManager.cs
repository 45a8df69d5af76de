using UnityEngine;

/// <summary>
/// The game UI layout camera's link scale, set for a while and reset again.
/// </summary>
public class NvGameUIManager : Singlton
{
    public Vector3 m_LinkScale = Vector3.one;

    public void setGameUILayoutCameraLinkScale(Vector3 scale)
    {
        m_LinkScale = scale;
    }

    public void resetGameUILayoutCameraLinkScale()
    {
        m_LinkScale = Vector3.one;
    }
}
