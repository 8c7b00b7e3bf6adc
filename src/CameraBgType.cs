/// <summary>
/// Camera background transition: none, fade in or fade out; none is zero.
/// </summary>
public enum CameraBgType{
	none,
	fadein,
	fadeout
}
