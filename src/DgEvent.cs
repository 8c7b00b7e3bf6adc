/// <summary>
/// none is 0, and values follow declared order up to button, which is 19.
/// </summary>
public enum DgEvent{
	none,
	random,//랜덤타겟
	player,//가이드, 튜토리얼 등 유저가 체크해야하는 이벤트
	start,
	boss,
	spawndk,
	dk,
	gold,
	box,
	rarebox,
	heal,
	card,
	trap,
	battle,
	barricade,
	slide,
	material,
	bow,
	slip,
	button
}
