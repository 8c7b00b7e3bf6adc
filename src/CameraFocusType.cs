/// <summary>
/// Camera focus change: none, focus or unfocus, with none being zero.
/// </summary>
public enum CameraFocusType{
	none,
	focus,
	unfocus
}
