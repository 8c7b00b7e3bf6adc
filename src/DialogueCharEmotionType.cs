/// <summary>
/// Dialogue character emotion; none is zero, followed by seven emotion values.
/// </summary>
public enum DialogueCharEmotionType{
	none,
	normal,
	pleasure,
	question,
	fright,
	sweat,
	heart,
	angry
}
