/// <summary>
/// Card event kinds; none is zero and the other eleven are numbered from one.
/// </summary>
public enum CardEvent{
	none,
	slow,
	haste,
	stun,
	gold,
	box,
	rarebox,
	heal,
	goldincrease,
	shield,
	dkstun,
	dkfast
}
