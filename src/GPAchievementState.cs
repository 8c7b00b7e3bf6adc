/// <summary>
/// Achievement visibility state: unlocked is zero, revealed is one and hidden is two.
/// </summary>
public enum GPAchievementState  {
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN,
}
