/// <summary>
/// Profile image size names, large through square, numbered zero to three.
/// </summary>
public enum FB_ProfileImageSize {
	large,
	normal,
	small,
	square
}
