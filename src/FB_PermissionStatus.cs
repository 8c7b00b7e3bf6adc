/// <summary>
/// Permission status: Granted is zero and the default, Declined is one.
/// </summary>
public enum FB_PermissionStatus {
	Granted,
	Declined
}
