/// <summary>
/// Camera mode: None is zero, followed by Follow, Focus and User.
/// </summary>
public enum CameraMode{
	None,
	Follow,
	Focus,
	User
}
