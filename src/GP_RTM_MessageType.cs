/// <summary>
/// Message delivery mode: Reliable is zero and Unreliable is one.
/// </summary>
public enum GP_RTM_MessageType {
	Reliable = 0,
	Unreliable = 1
}
