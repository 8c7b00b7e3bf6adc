/// <summary>
/// Dungeon info entry kind; none is zero and rewardrecipe is six.
/// </summary>
public enum DungeonInfoType{
	none,
	boss,
	monster,
	rewardbox,
	rewardrarebox,
	rewardmonster,
	rewardrecipe
}
