/// <summary>
/// Gender values start at one, so zero has no named member.
/// </summary>
public enum FB_Gender{
	Male=1,
	Female=2
}
