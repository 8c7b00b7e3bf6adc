/// <summary>
/// Activity result codes matching Android's values: OK is -1, canceled is zero.
/// </summary>
public enum AdroidActivityResultCodes {
	RESULT_OK                   = -1,
	RESULT_CANCELED             = 0,
	RESULT_FIRST_USER           = 1
}
