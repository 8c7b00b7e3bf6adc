/// <summary>
/// Dungeon event category; none is zero, followed by four event kinds.
/// </summary>
public enum DgEventType{
	none,
	dgevent,
	dgeventrandom,
	dgeventcard,
	dgeventbattle
}
