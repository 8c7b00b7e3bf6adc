/// <summary>
/// none is 0 and is the value of an unset spawn type.
/// </summary>
public enum EffectSpawnType{
	none,//스폰없음
	self,//자기 자신
	target,//타겟
	world//전체
}
