/// <summary>
/// Banner sizes are numbered one to five, and in-app resolution outcomes zero to three.
/// </summary>
public enum GADBannerSize 
 {
	 BANNER = 1,
	 SMART_BANNER = 2,
	 FULL_BANNER = 3,
	 LEADERBOARD = 4,
	 MEDIUM_RECTANGLE = 5
 }
public enum GADInAppResolution {
	RESOLUTION_SUCCESS,
	RESOLUTION_FAILURE,
	RESOLUTION_INVALID_PRODUCT,
	RESOLUTION_CANCELLED
}
