/// <summary>
/// Gender filter; none is zero and all is four.
/// </summary>
public enum Gender{
	none,
	male,
	female,
	neutral,
	all
}
