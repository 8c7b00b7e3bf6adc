/// <summary>
/// Equipment slots; none is zero, and the two accessory slots are seven and eight.
/// </summary>
public enum EquipSlot {
	none,
	weapon,
	armor,
	hat,
	glove,
	foot,
	necklace,
	accessory1,
	accessory2
}
