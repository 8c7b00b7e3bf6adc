/// <summary>
/// Permission result with granted at zero and denied explicitly set to -1.
/// </summary>
public enum AN_PermissionState{
	PERMISSION_GRANTED,
	PERMISSION_DENIED=-1
}
