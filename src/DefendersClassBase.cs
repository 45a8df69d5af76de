/// <summary>
/// result: hit, critical or dodge.
/// </summary>
public class DefendersClassBase : ActionActorBase
{
    public string result;
}
