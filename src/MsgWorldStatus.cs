/*
 * These classes describe world servers. WorldServerStatus holds one server's state and display
 * fields. UserPlayerInfo links a user and player id to a world_id. MsgWorldList maps string keys
 * to server entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldServerStatus
{
    public int status;
    public int open_flag;
    public string name;
    public int id;
    public string description;
    public int display_weight;
    public int isPLayerIn;

    public WorldServerStatus Clone()
    {
        // Clone copies each field by hand, so a field added to the class must also be copied here
        // or the clone keeps its default. Strings are shared by reference, but .NET strings cannot
        // change, so edits to the copy never reach the original.
        WorldServerStatus newStatus = new WorldServerStatus();
        newStatus.status = this.status;
        newStatus.open_flag = this.open_flag;
        newStatus.name = this.name;
        newStatus.id = this.id;
        newStatus.description = this.description;
        newStatus.display_weight = this.display_weight;
        newStatus.isPLayerIn = this.isPLayerIn;
        return newStatus;
    }
}

public class UserPlayerInfo
{
    public int world_id;
    public int status;
    public int player_id;
    public int user_id;
}

public class MsgWorldList : MsgBase
{
    public Dictionary<string, WorldServerStatus> world_list;
}
