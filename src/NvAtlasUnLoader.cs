using UnityEngine;

/// <summary>
/// Counts its object off the named atlas's users when the object goes.
/// </summary>
public class NvAtlasUnLoader : MonoBehaviour
{
    public string m_RecorderName;

    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(m_RecorderName))
        {
            NvGlobalFunc.RemoveAtlasTexture(m_RecorderName);
        }
    }
}
