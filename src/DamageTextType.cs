/// <summary>
/// Damage and status text kinds; none is zero and immunedivine, the last, is nineteen.
/// </summary>
public enum DamageTextType{
	none,
	dmgnormal,
	dmgcritical,
	dmgduration,
	healnoraml,
	healduration,
	healdrain,
	critical,
	miss,
	resist,
	revival,
	counterAttack,
	bonus,
	poison,
	stun,
	silence,
	shield,
	immunephysical,
	immunemagic,
	immunedivine
}
