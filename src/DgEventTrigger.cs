/// <summary>
/// Dungeon event trigger moment; none is zero and turn is five.
/// </summary>
public enum DgEventTrigger{
	none,
	random,
	stop,
	move,
	moveend,
	turn
}
