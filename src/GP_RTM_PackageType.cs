/// <summary>
/// Package delivery mode: RELIABLE is zero and UNRELIABLE is one, matching the message type values.
/// </summary>
public enum GP_RTM_PackageType{
	RELIABLE = 0,
	UNRELIABLE = 1
}
