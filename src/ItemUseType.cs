/// <summary>
/// Item usage kind; none is zero and chronoglass is five.
/// </summary>
public enum ItemUseType{
	none,
	key,
	ticket,
	enchant,
	book,
	chronoglass
}
