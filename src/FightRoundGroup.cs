/*
 * The rounds of a fight, carried by MsgFightRound's round field.
 */
using System.Collections.Generic;

public class FightRoundGroup
{
    public List<FightRoundBase> Round;
}
