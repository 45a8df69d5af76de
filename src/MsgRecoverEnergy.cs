/// <summary>
/// Energy refill reply: its cost in N-coins and the energy it gives.
/// </summary>
public class MsgRecoverEnergy : MsgChargeReply
{
    public int mcoin;
    public int energy;
}
