/// <summary>
/// Camera image output format: JPG is zero and the default, PNG is one.
/// </summary>
public enum AndroidCameraImageFormat {
		JPG,
		PNG
}
