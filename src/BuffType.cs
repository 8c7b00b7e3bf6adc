/// <summary>
/// Buff category: none, buff, debuff, condition and special, numbered zero to four.
/// </summary>
public enum BuffType{
	none,
	buff,
	debuff,
	condition,
	special
}
