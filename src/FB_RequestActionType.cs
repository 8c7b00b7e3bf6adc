/// <summary>
/// Request action kind; Undefined is last at three, while Send is the default.
/// </summary>
public enum FB_RequestActionType
{
	Send,
	AskFor,
	Turn,
	Undefined
}
