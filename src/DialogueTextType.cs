/// <summary>
/// Dialogue text placement: none, left, right, narration or player.
/// </summary>
public enum DialogueTextType{
	none,
	left,
	right,
	narration,
	player
}
