/// <summary>
/// Dialogue background image mode; none, at zero, differs from empty, at one.
/// </summary>
public enum DialogueBgImageType{
	none,
	empty,
	fadein,
	fadeout,
	normal
}
