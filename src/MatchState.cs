/// <summary>
/// Match flags where HasSymbolAndMatch, three, equals HasSymbol, one, OR HasMatch, two; no member
/// is zero.
/// </summary>
enum MatchState{
	HasSymbol = 1,
	HasMatch = 2,
	HasSymbolAndMatch = 3
}
