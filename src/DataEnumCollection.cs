/// <summary>
/// Members take implicit values from 0 upward, so inserting or reordering changes every later
/// value.
/// </summary>
public enum MissionType
{
	none,
	daily,//일간화
	weekly,//주간
	monthly,//월간
	clear,//업적
}

/// <summary>
/// none is 0, so an unset field of this type reads as none rather than a real currency.
/// </summary>
public enum MoneyType
{
	none,
	cash,
	crystal,
	gold,
	fp,
	pvpcoin,
}

public enum SkillActivateCountCheck{
	none,
	dungeon,
	battle,
}

public enum SkillArea
{
	none,
	alone,
	line,
	row,
	cross,
	xcross,
	all,
}

public enum SkillPlayType
{
	none,
	normal,
	animationskip,
}

public enum SkillEffectType
{
	none,
	attack,
	heal,
	buff,
	/// <summary>
	/// Explicit value 5 leaves 4 unassigned, so a member added after buff takes 4 and ressurection
	/// keeps 5.
	/// </summary>
	ressurection = 5,
}

public enum SkillEventType
{	
	none,
	hit,
	projectile,
}

public enum SkillMoveType
{
	none,//움직이지 않음
	straight,//일직선 움직임
	parabola,
	warp,//순간이동
}

public enum SkillPassiveActivateCondition{
	none,
	dungeonstart,
	dungeonend,
	battlestart,
	battleend,
	death,
	dmgbydefault,
}

public enum SkillPassiveActivateScene{
	none,
	all,
	battle,
	dungeon,
}

public enum SkillPassiveActivateType{
	none,
	permanent,
	semipermanent,
	temporary,
	dungeon,
}

public enum SkillPassiveEffectType{
	none,
	stat,
	counterattack,
	useskill,
	dungeon,
}

/// <summary>
/// Each member after turnend names what amount the gained points scale with.
/// </summary>
public enum SkillPointType
{
	none,
	turnend,//스킬사용이 불가능한 적용 시점에 상정해둔 타입(예 턴종료)
	dmgbydefault,//기본공격으로 입은 피해 비례하여
	dmgbyactive,//액티브 스킬로 입은 피해 비례
	dmgbyduration,//도트등 기간동안 입은 피해 비례
	atkwithdefault,//기본공격으로 준 피해 비례
	atkwithactive,//액티브 스킬로 준 피해 비례
	healwithactive,//액티브 회복 효과로 회복한 수치 비례
}

public enum SkillRange
{
	none,
	melee,//근거리
	range,//원거리
}

public enum SkillTarget
{
	none,
	all,
	enemy,
	ally,
	deadally,
	self,
}

public enum SkillType
{
	none,
	basicattack,
	active,
	passive,
}

public enum TargetPosType
{
	none,
	target,//지정 타겟
	line,//해당 타겟 속한 line
	all,//모든 타겟
	multi,
}

/// <summary>
/// Unlike most enums here there is no none member, so the default value 0 means UpperLeft.
/// </summary>
public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}

public enum SkillVFXType
{
	none,
	effect,
	camera,
}

public enum SkillVFXTarget
{
	none,
	self,
	target,
	ground,
	screen,
}

public enum StoreAchievementType
{
	none,
	cleartutorial,
	craftequipment,
	cleareasydifficulty,
	reachaccountlv,
	completedungeonswithsrank,
}
