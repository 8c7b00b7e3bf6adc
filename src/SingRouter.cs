/// <summary>
/// Routes the client to its game server; OK once a server address is known (see
/// PacketHandler.ServerUrl), which the title waits for before its first request.
/// </summary>
public class SingRouter : NormalSingleton<SingRouter>
{
    public bool OK
    {
        get { return !string.IsNullOrEmpty(PacketHandler.ServerUrl); }
    }
}
