/// <summary>
/// Atelier mode selector: Craft is zero and the default, then Strenthen and Enchant.
/// </summary>
public enum AtelierState{
	Craft,
	Strenthen,
	Enchant
}
