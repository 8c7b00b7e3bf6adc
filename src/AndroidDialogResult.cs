/// <summary>
/// Dialog outcomes numbered zero to five, from YES through CLOSED.
/// </summary>
public enum AndroidDialogResult {
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
	
}
