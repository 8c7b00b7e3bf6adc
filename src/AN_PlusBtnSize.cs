/// <summary>
/// Plus button size choices, numbered zero to three in declared order.
/// </summary>
public enum AN_PlusBtnSize{
	SIZE_SMALL,
	SIZE_MEDIUM,
	SIZE_TALL,
	SIZE_STANDARD
}
