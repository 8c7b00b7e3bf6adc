/*
 * Resolves passive skills for battles and dungeon runs. Static lookups find a permanent stat
 * effect or a dungeon effect on one skill. The battle coroutines, started from BattleLogic, walk
 * the party and then the enemies, turn each member's triggered passives into SimulationSkill
 * casts, and wait for each SkillAction before starting the next. The dungeon checks gather every
 * party member's passives of one DungeonPassive kind, roll once against their combined rate, and
 * may adjust an incoming value. AttackEndCheck drains the final-attacker and counter-attacker
 * slots on BattleLogic so that follow-up casts run one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static _Datatable;

public partial class PassiveSkillManager : Singleton<PassiveSkillManager> {

	#region PermanentStatPassive
	/// <summary>
	/// Returns the first stat-type effect whose stat matches, and only for a learned (level above
	/// zero) permanent passive; otherwise it returns null. Any later effect for the same stat is
	/// ignored.
	/// </summary>
	public static SkillPassiveEffect IsPermanentStatPassive(SimulationPassiveSkill _skill, Stat _stat)
	{
		if(_skill.Level > 0 && _skill.IsActivateType(SkillPassiveActivateType.permanent))
		{
			List<SkillPassiveEffect> perStat = _skill.PassiveEffects.GetPassiveEffects(SkillPassiveEffectType.stat);
			foreach(SkillPassiveEffect data in perStat)
			{
				if(data.stat == (int)_stat) return data;
			}
		}
		return null;
	}
	#endregion
	#region DungeonPassive
	/// <summary>
	/// Works like IsPermanentStatPassive for dungeon-activated passives: it returns the first
	/// dungeon-type effect whose dungeonPassive equals the requested kind, or null.
	/// </summary>
	public static SkillPassiveEffect IsDungeonPassive( SimulationPassiveSkill _skill, DungeonPassive _dungeonPassive)
	{
		if(_skill.Level > 0 && _skill.IsActivateType(SkillPassiveActivateType.dungeon))
		{
			List<SkillPassiveEffect> dungeon = _skill.PassiveEffects.GetPassiveEffects(SkillPassiveEffectType.dungeon);
			foreach(SkillPassiveEffect data in dungeon)
			{
				if(data.dungeonPassive == (int)_dungeonPassive) return data;
			}
		}
		return null;
	}
	#endregion
	#region BattleCheck
	/// <summary>
	/// 배틀시작 시에만 작동하는 조건이다
	/// </summary>
	public Coroutine BattleStartCheck(BattleLogic _Logic)
	{
		// The caller can yield the returned Coroutine to wait until every live member has finished
		// casting.
		return StartCoroutine(BattleCheckConditionRoutine(_Logic, SkillPassiveActivateCondition.battlestart));
	}
	public Coroutine BattleEndCheck(BattleLogic _Logic)
	{
		return StartCoroutine(BattleCheckConditionRoutine(_Logic, SkillPassiveActivateCondition.battleend));
	}
	private IEnumerator BattleCheckConditionRoutine(BattleLogic _Logic, SkillPassiveActivateCondition _condition)
	{
		// Party members go first, then enemies. Yielding the nested coroutine makes each member's
		// casts finish before the next member starts; null and dead slots are skipped.
		foreach(LDMember member in BattleManager.inst.MemberList)
		{
			if(member != null && member.isLive)
			{
				yield return StartCoroutine(UseConditionSkill(member, _condition));
			}
		}
		foreach(LDMember member in BattleManager.inst.m_EnemyList)
		{
			if(member != null && member.isLive)
			{
				yield return StartCoroutine(UseConditionSkill(member, _condition));
			}
		}
	}
	/// <summary>
	/// Casts the member's passives that fire on _condition, one after another, as a death skill
	/// is cast; the passives that fired spend a use.
	/// </summary>
	private IEnumerator UseConditionSkill(LDMember _member, SkillPassiveActivateCondition _condition)
	{
		List<SimulationPassiveSkill> usedPassives;
		List<SimulationSkill> skills = CreateActiveSkills(_member, _condition, out usedPassives);
		// Uses are spent before any cast, for each passive that produced at least one skill, even
		// when no target is found for it below.
		usedPassives.ConsumeUseCount();
		foreach(SimulationSkill skill in skills)
		{
			SkillSource source = new SkillSource();
			source.SkillFromType = SkillSource.Type.PassiveSkill;
			source.SimulSkill = skill;
			// A skill with no target is skipped without a cast, and its passive's use stays spent.
			LDMember targetUnit = BattleManager.inst.FindSkillTarget(skill, _member);
			if(targetUnit != null)
			{
				yield return MonoSingle<BattleLogic>.mThis.SkillAction(_member, targetUnit, source);
			}
		}
	}
	#endregion
	#region DungeonPassive
	public bool GetMembersAtivatableDungeonPassieSkills(DungeonPassive _type, bool mustLive, ref List<SimulationPassiveSkill> retList)
	{
		// The caller's list is cleared first, so afterwards it holds only this call's results.
		retList.Clear();
		foreach(LDMember member in BattleManager.inst.MemberList)
		{
			if( member != null)
			{
				// When mustLive is false, the passives of dead members count as well.
				if(mustLive && (member.isLive == false )) continue;
				if(member.CharacterInformation.MyJob.DungeonPassives.ContainsKey(_type))
				{
					retList.AddRange(member.CharacterInformation.MyJob.DungeonPassives[_type].GetDungeonActivatePassiveList(_type));
				}
			}
		}

		return retList.Count > 0;
	}
	public bool CheckApplyAtivateDungeonPassive(DungeonPassive _type, float _sourceValue, bool mustLive, bool consume, out float _resultValue)
	{
		// The source value is the default, so a failed roll or a kind without a case below returns
		// the value unchanged.
		_resultValue = _sourceValue;
		List<SimulationPassiveSkill> _list = new List<SimulationPassiveSkill>();
		if(GetMembersAtivatableDungeonPassieSkills(_type, mustLive, ref _list))
		{
			float newValue = _list.GetDungeonPassiveEffectValue(_type);
			// One roll covers the whole gathered list: Random.value, which lies in 0 to 1
			// inclusive, is compared with the combined rate, so a rate of 1 or more always passes.
			float rate = _list.GetSkillConditionRate();
			if(Random.value <= rate)
			{
				if(newValue != 0)
				{
					switch(_type)
					{
					// These kinds leave _resultValue at the source value, but a passing roll still
					// returns true and can consume uses.
					case DungeonPassive.bonusgold:
					case DungeonPassive.bonusrank:
					case DungeonPassive.createboxrate:
					case DungeonPassive.creategoldrate:
					case DungeonPassive.createrareboxrate:

						break;
					// The effect value from the list replaces the source value outright.
					case DungeonPassive.dicecontrolrate:
						{
							_resultValue = newValue;
						}	
						break;
					case DungeonPassive.trapevade:
						{
							_resultValue = _sourceValue;
						}
						break;
					// Example: source 100 with newValue 0.3 gives 100 - 30 = 70.
					case DungeonPassive.trapresist:
						{
							//Evade가 가미된 Resist량을 가져온다
							_resultValue = _sourceValue - (_sourceValue * newValue);
						}
						break;
					}
				}
				
				// Uses are spent on every passing roll, even when newValue is 0 and nothing was
				// changed.
				if(consume) _list.ConsumeUseCount();
				return true;
			}
		}
		return false;
	}
	#endregion
	public Coroutine AttackEndCheck(BattleLogic _Logic)
	{
		//이러한 경러 코루틴이 여러개 돌아가지 않도록 하기위해서 하나가 돌아가고 하나가 끝나면 호출하는 목록이다
		return StartCoroutine(CounterAndDeadCheckRoutine(_Logic));
	}
	private IEnumerator CounterAndDeadCheckRoutine(BattleLogic _Logic)
	{
		// The slots are checked again after each round, so a slot that is set again during the
		// casts is handled in a further round.
		while(_Logic.m_CounterAttacker != null || _Logic.m_FinalAttacker != null)
		{
			CombatActor attacker = null;
			List<SimulationSkill> skillList = null;

			// Within one round, final-attacker skills run before the counter attack. Each slot is
			// cleared before its casts, so a value written during a cast is kept for the next
			// round.
			if(_Logic.m_FinalAttacker != null)
			{
				attacker = _Logic.m_FinalAttacker;
				skillList = _Logic.m_FinalAttackerSkills;
				_Logic.m_FinalAttacker = null;
				_Logic.m_FinalAttackerSkills = null;

				foreach(SimulationSkill skill in skillList)
				{
					// Level 0 skills are not cast.
					if(skill.Level > 0)
					{
						SkillSource source = new SkillSource();
						source.SkillFromType = SkillSource.Type.PassiveSkill;
						source.SimulSkill = skill;
						LDMember targetUnit	= BattleManager.inst.FindSkillTarget(source.SimulSkill, attacker.m_MemberData);
						if(targetUnit != null)
						{
							yield return MonoSingle<BattleLogic>.mThis.SkillAction(attacker.m_MemberData, targetUnit, source );
						}
					}
				}
			}
			
			if(_Logic.m_CounterAttacker != null) // 반격은 무조건 함
			{
				attacker = _Logic.m_CounterAttacker;
				_Logic.m_CounterAttacker = null;
				// The counter text appears even when the attack is then skipped because the
				// attacker or the hitter is dead.
				attacker.OnDamageText(DamageTextType.counterAttack, 0, 0);
				if(attacker.IsLive && attacker.m_Hitter != null && attacker.m_Hitter.IsLive)
				{
					SkillSource source = attacker.MakeNormalAttack();
					yield return MonoSingle<BattleLogic>.mThis.SkillAction(attacker.m_MemberData, attacker.m_Hitter.m_MemberData, source);
					attacker.m_Hitter = null;	// 패시브 종료
				}
			}

			// Waits one frame between rounds.
			yield return null;
		}
	}
	public static bool CheckSucessCounterAttack(LDMember _owner)
	{
		// The character's counter chance is clamped to the game setting range; for example, 0.5
		// with a range of 0 to 0.3 becomes 0.3. A passing roll returns at once, without looking at
		// passives.
		float total = Mathf.Clamp((float)_owner.CharacterInformation.counterAttack, GameSetting.Inst.BattleCounterAttackRateMin, GameSetting.Inst.BattleCounterAttackRateMax);
		if(total > 0)
		{
			if(Random.value <= total) return true;
		}

		List<SimulationPassiveSkill> list = _owner.CharacterInformation.MyJob.GetPassiveSkills();
		foreach(SimulationPassiveSkill skill in list)
		{
			// Otherwise each usable passive that has a counterattack effect gets its own roll
			// against its conditionRate, and the first success returns true. No uses are consumed
			// here.
			if(skill.CanUseSkill())
			{
				List<SkillPassiveEffect> effects = skill.PassiveEffects.GetPassiveEffects(SkillPassiveEffectType.counterattack);
				if(effects.Count > 0 && Random.value <= skill.SkillData.conditionRate)
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 전투 중 발동되는 패시브스킬을 찾고
	/// 이를 배틀로직의 턴에 포함시킨다
	/// </summary>
	public static List<SimulationSkill> CreateActiveSkills(LDMember _owner, SkillPassiveActivateCondition _ActiveCondition, out List<SimulationPassiveSkill> usePassiveSkills)
	{
		List<SimulationSkill> result = new List<SimulationSkill>();
		usePassiveSkills = new List<SimulationPassiveSkill>(); //소모 할 패시브
		// Only passives tied to the requested activation condition are considered.
		List<SimulationPassiveSkill> list = _owner.CharacterInformation.MyJob.GetPassiveSkills().GetPassiveSkills(_ActiveCondition);
		foreach(SimulationPassiveSkill skill in list)
		{
			// Each passive rolls separately against its own condition rate.
			if(skill.CanUseSkill() && (Random.value <= skill.SkillData.conditionRate))
			{
				bool addCheck = false;
				foreach(SkillPassiveEffect effect in skill.PassiveEffects)
				{
					// Effects of type 3 carry a skillUid that is looked up in dtSkill; ids that
					// are not found are skipped. One passive can add several skills.
					if(effect.passiveEffectType == 3)
					{
						Skill data = null;
						if(Datatable.Inst.dtSkill.TryGetValue(effect.skillUid, out data))
						{
							SimulationSkill simulSkill = new SimulationSkill();
							simulSkill.skillId = data.skillId;
							simulSkill.level = data.level;
							// Called after skillId and level are both set.
							simulSkill.OnUpdated();
							result.Add(simulSkill);
							addCheck = true;
						}
					}
				}
				// A passive is handed back for consumption only when it added at least one skill.
				if(addCheck){ usePassiveSkills.Add(skill); }
			}
		}
		return result;
	}
}
