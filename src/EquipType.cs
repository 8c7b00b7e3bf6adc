/// <summary>
/// Equipment category with a single accessory value, unlike EquipSlot's two accessory slots.
/// </summary>
public enum EquipType {
	none,
	all,
	weapon,
	armor,
	hat,
	glove,
	foot,
	necklace,
	accessory,
}
