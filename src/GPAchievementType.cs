/// <summary>
/// Achievement kind: standard is zero and incremental is one.
/// </summary>
public enum GPAchievementType {
	TYPE_STANDARD,
	TYPE_INCREMENTAL
}
