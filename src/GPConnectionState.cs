/// <summary>
/// Connection states in declared order, from unconfigured at zero to connected at three.
/// </summary>
public enum GPConnectionState  {
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED,
}
