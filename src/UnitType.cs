/// <summary>
/// The unit table's unitType. 1 is the user's own unit, the party leader, shown with the
/// user's nickname (as LDHandler.CharacterInfo.UnitName reads it); callers name it three ways.
/// </summary>
public enum UnitType
{
	none,
	USER,
	LEADER = USER,
	PLAYER = USER,
}
