/// <summary>
/// Character unlock condition: none is zero and unit is one.
/// </summary>
public enum CharUnlockCond {
	none,
	unit,
}
