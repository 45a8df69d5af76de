using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The effects of the battle data file: their descriptions, and blank effect objects that last
/// their configured time.
/// </summary>
public class NvEfxController : Singlton
{
    public delegate void OnLoadEfx(int id);

    private Dictionary<int, EfxDesc> mEfx = new Dictionary<int, EfxDesc>();

    void Awake()
    {
        foreach (EfxDesc efx in NvSkillController.LoadTable<EfxDesc>("efx"))
            mEfx[efx.m_EfxId] = efx;
    }

    public EfxDesc GetEfxDesc(int id)
    {
        EfxDesc efx;
        mEfx.TryGetValue(id, out efx);
        return efx;
    }

    /// <summary>
    /// Nothing to load: the effect is there at once.
    /// </summary>
    public void PreLoadEfx(int id, OnLoadEfx callback)
    {
        if (callback != null)
            callback(id);
    }

    /// <summary>
    /// An effect object at src (flying to target for a go effect), or null for an unknown id.
    /// </summary>
    public NvParticle CreateEfx(int id, GameObject src, GameObject target, bool mirror, float offset, float speed)
    {
        EfxDesc desc = GetEfxDesc(id);
        if (desc == null || src == null)
            return null;
        GameObject obj = new GameObject("efx_" + id);
        obj.transform.parent = src.transform;
        obj.transform.localPosition = new Vector3(0, 0, -offset);
        if (mirror)
            obj.transform.localScale = new Vector3(-1, 1, 1);
        NvParticle particle = obj.AddComponent<NvParticle>();
        particle.m_Desc = desc;
        particle.m_Obj = obj;
        particle.m_Target = target;
        particle.m_Speed = speed > 0 ? speed : 1f;
        return particle;
    }
}
