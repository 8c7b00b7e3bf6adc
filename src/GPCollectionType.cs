/// <summary>
/// Leaderboard collection: GLOBAL is zero and FRIENDS is one.
/// </summary>
public enum GPCollectionType {
	GLOBAL = 0,
	FRIENDS = 1,
}
