/*
 * One fighter's part in an action: place, side, HP and MP changes, status and buff changes.
 */
using System.Collections.Generic;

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
