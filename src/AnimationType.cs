/// <summary>
/// Animation direction choices: left, right, up and down, numbered zero to three.
/// </summary>
public enum AnimationType{
	ToLeft,
	ToRight,
	ToUp,
	ToDown,
}
