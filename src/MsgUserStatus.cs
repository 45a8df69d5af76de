/*
 * These classes define the player's base account record and a status message that holds one such
 * record as owner. UserBaseData.Parse turns an already-parsed JsonData object into a UserBaseData.
 * It writes the object back to JSON text and lets LitJson's JsonMapper fill the public fields by
 * name, logging each step. Null input or a JsonData that is not an object yields null.
 */
using UnityEngine;
using LitJson;

public class UserBaseData
{
    public int chara_num;
    public int flg;
    public int last_notice;
    public int friend_num;
    public int status;
    public int login_date;
    public int scroll_num;
    public int lv;
    public int maturity;
    public int equip_num;
    public int equip_slot;
    public int gold;
    public int chara_slot;
    public int pet_slot;
    public int craft_slot;
    public int craft_num;
    public int player_id;
    public int school;
    public int gender;
    public int mod_date;
    public int quest_num;
    public string nickname;
    public int item_num;
    public int last_pve;
    public int energy_pvp;
    public int building_num;
    public int device;
    public int last_pvp;
    public int point;
    public int mcoin;
    public int energy_pve;
    public int login_combo;
    public int reg_date;
    public int user_id;
    public int material_num;
    public int building_slot;
    public int collection_num;
    public int trap_num;
    public int vip_lv;
    public int rank;

    public static UserBaseData Parse(JsonData data)
    {
 
    Utility.DebugLog("#############=========@@@ UserBaseData Parse type=" + (data != null ? data.GetJsonType().ToString() : "null")); 
    if ((data != null) && (data.IsObject == true))
    {
    Utility.DebugLog("#############=========@@@ UserBaseData Parse step0");

    // nicknametmp feeds only the error-level log on the next line. The mapped object gets its
    // nickname separately, from the JSON text.
    string nicknametmp = data["nickname"].ValueAsString();
    
    Debug.LogError("==>>> UserBaseData nicknametmp: " + nicknametmp);
    
    // The data is converted back to text because JsonMapper.ToObject<T> is called with a string
    // here. JSON keys must match these field names exactly for their values to land.
    string str = data.ToJson();
    Utility.DebugLog("#############=========@@@ UserBaseData Parse step1 = " + str);

    var ud = JsonMapper.ToObject<UserBaseData>(str);
    Utility.DebugLog("#############=========@@@ UserBaseData Parse ud finish");
    return ud;
    }
    else
    {
    // Null input, or an array, number or string, ends here with null, so callers must check the
    // result.
    Utility.DebugLog("#############=========@@@ UserBaseData Parse null finish");
    return null;
    }
    }
}

public class MsgUserStatus : MsgBase
{
    public UserBaseData owner;
}
