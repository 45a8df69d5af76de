using System.Collections.Generic;

/// <summary>
/// A fight as the server computed it: the two teams (p1 ours, p2 theirs, keyed by position), the
/// rounds of actions in order, the friends helping each side, and the result (1 won, 0 lost).
/// </summary>
public class MsgFightRound : MsgBase
{
    public FightRoundGroup round;
    public Dictionary<string, FightActorBase> p1;
    public Dictionary<string, FightActorBase> p2;
    public UserBaseData rf_ours;
    public UserBaseData rf_theirs;
    public int result;
    public int time_over;
}

public class FightRoundGroup
{
    public List<FightRoundBase> Round;
}

public class FightRoundBase
{
    public List<ActionClassBase> action;
}

/// <summary>
/// One action: "attack", "craft" (a skill) or "buff" (a buff taking effect), its actor and the
/// others it touched.
/// </summary>
public class ActionClassBase
{
    public int action_id;
    public string action_type;
    public ActionActorBase actor;
    public List<DefendersClassBase> others;
}

public class ActionActorBase
{
    public int chara_id;
    public int position;
    public int side;
    public int hp_delta;
    public int mp_delta;
    public int battle_status;
    public Dictionary<string, BuffDeltaItem> buff_delta;
}

/// <summary>
/// result: hit, critical or dodge.
/// </summary>
public class DefendersClassBase : ActionActorBase
{
    public string result;
}

public class BuffDeltaItem
{
    public int added;
    public int removed;
}

public class FightActorBase
{
    public int chara_id;
    public string name;
    public int chara_lv;
    public int rank;
    public int school;
    public int hp;
    public int max_hp;
    public int[] skills;
}

public class MsgExploreDungeon : MsgFightRound
{
    public RewardBase reward;
}

public class MsgPKRound : MsgFightRound
{
    public RewardBase reward;
}

public class MsgBossBattle : MsgFightRound
{
    public int run_away;
}

public class MsgBossFightAskHelper : MsgBase
{
    public List<UserBaseData> player_list;
}

public class RewardBase
{
    public Dictionary<string, RewardItemBase> item_list;
    public Dictionary<string, RewardItemBase> craft_list;
    public Dictionary<string, RewardItemBase> scroll_list;
    public Dictionary<string, RewardItemBase> equip_list;
    public Dictionary<string, RewardItemBase> material_list;
    public int exp;
    public int gold;
    public int mcoin;
    public int maturity;
    public int energy_pve;
    public int energy_pvp;
    public Dictionary<string, RewardItemBase> trap_list;
    public Dictionary<string, RewardItemBase> chara_list;
    public Dictionary<string, RewardItemBase> pet_list;
}

public class RewardItemBase
{
    public int id;
    public int num;
    public int amount;
}
