/// <summary>
/// Element attribute; none, which is zero, differs from nothing, which is one.
/// </summary>
public enum Attr{
	none,
	nothing,
	fire,
	water,
	earth,
	light,
	darkness
}
