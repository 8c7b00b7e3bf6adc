/// <summary>
/// Gender values: Unknown is zero and the default, Male is one and Female is two.
/// </summary>
public enum GoogleGender {
		Unknown,
		Male,
		Female
}
