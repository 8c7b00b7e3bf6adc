/// <summary>
/// In-app flag: none is zero and the default, inapp is one.
/// </summary>
public enum InAppType
{
	none,
	inapp
}
