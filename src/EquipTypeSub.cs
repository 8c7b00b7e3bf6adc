/// <summary>
/// Equipment subtype; none is zero, all is one, then specific weapon and gear kinds.
/// </summary>
public enum EquipTypeSub{
	none,
	all,
	mon,
	dagger,
	sword,
	longsword,
	club,
	axe,
	bow,
	staff,
	shield,
	orb,
	book,
	cloth,
	light,
	heavy,
	normal,
	ring,
	bracelet,
	earring,
}
