/// <summary>
/// Achievement category; none is zero, so default values read as none.
/// </summary>
public enum AchievementType{
	none,
	dungeon,
	fellow,
	equip,
	community,
	normal
}
