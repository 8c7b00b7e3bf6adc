/// <summary>
/// Dungeon category: none, story, weekly or tower, numbered zero to three.
/// </summary>
public enum DungeonType{
	none,
	story,
	weekly,
	tower
}
