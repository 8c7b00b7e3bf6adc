/// <summary>
/// Dungeon difficulty: none is zero, then easy, normal and hard are one to three.
/// </summary>
public enum DungeonDiffticult{
	none,
	easy,
	normal,
	hard
}
