/// <summary>
/// Board turn and result states; NONE is nine, so the default is PLAYER_TURN_FRIEND_THROW.
/// </summary>
public enum BoardState{
	PLAYER_TURN_FRIEND_THROW,
	PLAYER_TURN_BEFORE_DICE,
	DICE_ROLL,
	PLAYER_TURN_AFTER_DICE,
	ENEMY_TURN,
	BOARD_CLEAR,
	BOARD_SUCCESS,
	BOARD_FAIL,
	BOARD_GIVEUP,
	NONE
}
