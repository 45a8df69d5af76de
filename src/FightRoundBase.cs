/*
 * One fight round, holding the list of actions it contains.
 */
using System.Collections.Generic;

public class FightRoundBase
{
    public List<ActionClassBase> action;
}
