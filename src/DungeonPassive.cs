/// <summary>
/// Dungeon passive bonus kinds; none is zero and bonusrank is eight.
/// </summary>
public enum DungeonPassive{
	none,
	dicecontrolrate,
	trapresist,
	trapevade,
	creategoldrate,
	createboxrate,
	createrareboxrate,
	bonusgold,
	bonusrank
}
