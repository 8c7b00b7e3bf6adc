/*
 * Combat actor contract: SetTarget plus four skill-data steps, each returning a Unity Coroutine
 * that callers can yield on.
 */
using UnityEngine;

public interface ICombatAction
{
	void SetTarget(LDMember _target);
	Coroutine CastAction(SkillSource _skillData); //스킬 시전 액션
	Coroutine MoveAction(SkillSource _skillData);
	Coroutine InvokeAction(SkillSource _skillData);
	Coroutine MoveBackAction(SkillSource _skillData);
}
