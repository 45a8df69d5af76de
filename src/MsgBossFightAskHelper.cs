/*
 * A reply that carries the base data of several players in player_list.
 */
using System.Collections.Generic;

public class MsgBossFightAskHelper : MsgBase
{
    public List<UserBaseData> player_list;
}
