/// <summary>
/// Equipment stat kind: none, mainstat or substat, numbered zero to two.
/// </summary>
public enum EquipStatType{
	none,
	mainstat,
	substat
}
