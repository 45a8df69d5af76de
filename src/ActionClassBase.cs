using System.Collections.Generic;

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
