/// <summary>
/// Home screen main buttons in declared order, from Shop at zero through Mail at eleven.
/// </summary>
public enum HomeMainButtonType{
	Shop,
	Inventory,
	Dorm,
	Gate,
	Atelier,
	Event,
	Tower, 
	PVP,
	Library,
	Achievement,
	Mission,
	Mail,
}
