/// <summary>
/// Battle phases numbered from READY at zero through END at five.
/// </summary>
public enum BATTLE_STATE{
	READY,
	START,
	IDLE,
	ACTION,
	NEXT,
	END
}
