/// <summary>
/// Attack kind; none is zero, the default for unset values.
/// </summary>
public enum AttackType{
	none,
	physical,
	magic,
	divine
}
