/// <summary>
/// Camera blink setting; none is zero and the default, blink is one.
/// </summary>
public enum CameraBlinkType{
	none,
	blink
}
