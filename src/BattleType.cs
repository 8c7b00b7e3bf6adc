/// <summary>
/// Battle kind: none is zero, followed by normal and boss.
/// </summary>
public enum BattleType{
	none,
	normal,
	boss
}
