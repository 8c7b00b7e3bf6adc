using System.Collections.Generic;

/// <summary>
/// Helpers over lists of skills: gathering passives, their use counts and their dungeon effects.
/// </summary>
public static partial class GameExtendsMethod
{
    /// <summary>
    /// The gem passives of every piece of equipment, in equipment order.
    /// </summary>
    public static List<SimulationPassiveSkill> GetPassiveSkills(this List<LDHandler.Equipment> _equipments)
    {
        List<SimulationPassiveSkill> ret = new List<SimulationPassiveSkill>();
        foreach (LDHandler.Equipment equipment in _equipments)
        {
            ret.AddRange(equipment.GetPassiveSkills());
        }
        return ret;
    }

    /// <summary>
    /// The passives that fire on the given condition (their activateCondition).
    /// </summary>
    public static List<SimulationPassiveSkill> GetPassiveSkills(this List<SimulationPassiveSkill> _skills, SkillPassiveActivateCondition _condition)
    {
        return _skills.FindAll(skill => skill.SkillData.activateCondition == (int)_condition);
    }

    /// <summary>
    /// Refills the use counts of the skills counted per _checkType (see SimulationSkill); a null
    /// list (no skills equipped) is left alone.
    /// </summary>
    public static void ResetUseCount<T>(this List<T> _skills, SkillActivateCountCheck _checkType) where T : SimulationSkill
    {
        if (_skills == null)
            return;
        foreach (T skill in _skills)
        {
            skill.ResetUseCount(_checkType);
        }
    }

    /// <summary>
    /// Spends one use of each skill; unlimited skills (-1) stay unlimited and a spent one stays 0.
    /// </summary>
    public static void ConsumeUseCount(this List<SimulationPassiveSkill> _skills)
    {
        foreach (SimulationPassiveSkill skill in _skills)
        {
            skill.UseCount = skill.UseCount - 1;
        }
    }

    /// <summary>
    /// The skills that can fire now and carry a dungeon effect of _type.
    /// </summary>
    public static List<SimulationPassiveSkill> GetDungeonActivatePassiveList(this List<SimulationPassiveSkill> _skills, DungeonPassive _type)
    {
        return _skills.FindAll(skill => skill.CanUseSkill() && PassiveSkillManager.IsDungeonPassive(skill, _type) != null);
    }

    /// <summary>
    /// The dungeon effect values of _type added up over all the skills.
    /// </summary>
    public static float GetDungeonPassiveEffectValue(this List<SimulationPassiveSkill> _skills, DungeonPassive _type)
    {
        double value = 0;
        foreach (SimulationPassiveSkill skill in _skills)
        {
            value += GetDungonePassiveValue(GetDungonePassiveEffects(skill.PassiveEffects, _type));
        }
        return (float)value;
    }

    /// <summary>
    /// The dungeon effects of _type among a skill's effects.
    /// </summary>
    public static List<_Datatable.SkillPassiveEffect> GetDungonePassiveEffects(List<_Datatable.SkillPassiveEffect> _effects, DungeonPassive _type)
    {
        return _effects.FindAll(effect => effect.passiveEffectType == (int)SkillPassiveEffectType.dungeon && effect.dungeonPassive == (int)_type);
    }

    public static double GetDungonePassiveValue(List<_Datatable.SkillPassiveEffect> _effects)
    {
        double value = 0;
        foreach (_Datatable.SkillPassiveEffect effect in _effects)
        {
            value += effect.dungeonPassiveValue;
        }
        return value;
    }

    /// <summary>
    /// The chance that the skills fire together: their condition rates added up.
    /// </summary>
    public static float GetSkillConditionRate(this List<SimulationPassiveSkill> _skills)
    {
        double rate = 0;
        foreach (SimulationPassiveSkill skill in _skills)
        {
            rate += skill.SkillData.conditionRate;
        }
        return (float)rate;
    }

    public static List<_Datatable.SkillPassiveEffect> GetPassiveEffects(this List<_Datatable.SkillPassiveEffect> _effects, SkillPassiveEffectType _type)
    {
        return _effects.FindAll(effect => effect.passiveEffectType == (int)_type);
    }
}
