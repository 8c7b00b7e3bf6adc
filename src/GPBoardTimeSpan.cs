/// <summary>
/// Leaderboard time span declared in reverse: TODAY is zero, WEEK one, ALL_TIME two.
/// </summary>
public enum GPBoardTimeSpan  {
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
 }
