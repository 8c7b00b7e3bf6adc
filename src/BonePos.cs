/// <summary>
/// Bone anchor positions on a character; none is zero, the default.
/// </summary>
public enum BonePos{
	none,
	center,
	ground,
	headup,
	shot,
	hit
}
