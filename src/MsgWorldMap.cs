/*
 * This message adds only a list of integer region_ids to MsgBase.
 */
using UnityEngine;
using System.Collections.Generic;

public class MsgWorldMap : MsgBase
{
    public List<int> region_ids;
}
