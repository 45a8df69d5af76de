using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The skills and buffs of the battle data file (assets "Battle/BattleData"), by id.
/// </summary>
public class NvSkillController : Singlton
{
    public const string DataPath = "Battle/BattleData";

    private Dictionary<int, SkillDesc> mSkills = new Dictionary<int, SkillDesc>();
    private Dictionary<int, BuffDesc> mBuffs = new Dictionary<int, BuffDesc>();

    void Awake()
    {
        foreach (SkillDesc skill in LoadTable<SkillDesc>("skills"))
            mSkills[skill.m_SkillId] = skill;
        foreach (BuffDesc buff in LoadTable<BuffDesc>("buffs"))
            mBuffs[buff.m_BuffId] = buff;
    }

    /// <summary>
    /// One table of the battle data file; empty when the file or the table is missing.
    /// </summary>
    public static List<T> LoadTable<T>(string name)
    {
        TextAsset text = Resources.Load(DataPath) as TextAsset;
        if (text == null)
            return new List<T>();
        var data = JsonMapper.ToObject(text.text);
        if (!data.IsObject || !data.ContainsKey(name))
            return new List<T>();
        return JsonMapper.ToObject<List<T>>(data[name].ToJson());
    }

    public SkillDesc GetSkillById(int id)
    {
        SkillDesc skill;
        mSkills.TryGetValue(id, out skill);
        return skill;
    }

    public BuffDesc GetBuffById(int id)
    {
        BuffDesc buff;
        mBuffs.TryGetValue(id, out buff);
        return buff;
    }
}
