/// <summary>
/// Currency kinds: gold is zero and the default, energy is one and cash is two.
/// </summary>
public enum GoodsType{
	gold,
	energy,
	cash
}
