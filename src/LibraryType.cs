/// <summary>
/// Library category: equipment, material or character, numbered zero to two.
/// </summary>
public enum LibraryType{
	EquipType,
	MaterialType,
	CharacterType
}
