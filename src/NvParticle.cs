using UnityEngine;

/// <summary>
/// One effect playing in the fight (no art: a blank object that lasts the effect's time). A
/// one-shot effect ends by itself and tells the fighter it was given to.
/// </summary>
public class NvParticle : MonoBehaviour
{
    public EfxDesc m_Desc;
    public GameObject m_Obj;
    public GameObject m_Target;
    public NvCharacterView m_Owner;
    public float m_Speed = 1f;

    private float mElapsed = 0f;

    public int GetLayer()
    {
        return m_Desc.m_Layer;
    }

    public bool IsLoop()
    {
        return m_Desc.m_Loop;
    }

    void Update()
    {
        if (IsLoop())
            return;
        mElapsed += Time.deltaTime * m_Speed;
        if (mElapsed >= m_Desc.m_Time)
        {
            if (m_Owner != null)
                m_Owner.gameObject.SendMessage("EfxFinish", this, SendMessageOptions.DontRequireReceiver);
            Destroy(m_Obj);
        }
    }
}
