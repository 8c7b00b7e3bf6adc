/// <summary>
/// Dialogue character display mode, from none at zero through disable at five.
/// </summary>
public enum DialogueCharType{
	none,
	empty,
	fadein,
	fadeout,
	normal,
	disable
}
