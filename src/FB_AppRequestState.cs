/// <summary>
/// App request state: Pending is zero and the default, Deleted is one.
/// </summary>
public enum FB_AppRequestState {
	Pending,
	Deleted
}
