using UnityEngine;

/// <summary>
/// A fighter's numbers in the fight: its data from the reply and its current hp and mp.
/// </summary>
public class NvCharacterModule : MonoBehaviour
{
    public FightActorBase m_ActorBase;
    public int m_CurHp;
    public int m_MaxHp;
    public int m_CurMp;
}
