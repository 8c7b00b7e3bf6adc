/// <summary>
/// Game request type: gift is one and wish is two, leaving zero unnamed.
/// </summary>
public enum GPGameRequestType{
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}
