/// <summary>
/// Purchase state: PURCHASED is zero and the default, CANCELED is one and REFUNDED is two.
/// </summary>
public enum GooglePurchaseState {
	PURCHASED,
	CANCELED,
	REFUNDED
}
