/// <summary>
/// Buff effect kinds; none is zero and the default, and immuneCondition is twenty-five.
/// </summary>
public enum BuffClass{
	none,
	statusUp,
	statusDown,
	stun,
	sleep,
	freeze,
	stone,
	poison,
	fire,
	shock,
	acid,
	silence,
	metamorphose,
	zombie,
	small,
	big,
	shield,
	guard,
	guts,
	immuneType,
	immuneAttr,
	changeType,
	changeAttr,
	regenHP,
	immuneDebuff,
	immuneCondition
}
