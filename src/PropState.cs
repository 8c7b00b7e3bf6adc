/// <summary>
/// State of a board prop. NONE (0) means no state saved yet; TOUCH is a barricade standing up.
/// </summary>
public enum PropState
{
	NONE,
	IDLE,
	ACTIVE,
	DONE,
	INACTIVE,
	DISAPPEAR,
	TOUCH,
}
