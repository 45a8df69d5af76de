/*
 * This message type adds no fields of its own to MsgBase.
 */
using UnityEngine;

public class MsgWorldAuth : MsgBase
{
}
