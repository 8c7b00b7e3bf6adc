/*
 * Wraps a SimulationActiveSkill as a component, exposing its points, level and skill-data checks.
 * Every member reads through m_SimulationSkill, so SimulationSkill must be assigned before any
 * member is used.
 */
using UnityEngine;
using static _Datatable;
using System.Collections.Generic;

public class GameSkill : MonoBehaviour
{
    #region Member
    SimulationActiveSkill m_SimulationSkill;

    void OnDestroy()
    {
        // Drops the point-change callback so it is not left holding this destroyed component.
        m_SimulationSkill.OnChangeSkillPoint = null;
    }
    #endregion

    #region Function
    public void Use()
    {
    }
    #endregion

    #region Accessor
    public int SkillPoint
    {
        get { return m_SimulationSkill.SkillPoint; }
        set { m_SimulationSkill.SkillPoint = value; }
    }

    public int maxSkillPoint
    {
        get { return m_SimulationSkill.SkillData.maxSkillPoint; }
    }

    public SimulationActiveSkill SimulationSkill
    {
        get { return m_SimulationSkill; }
        set { m_SimulationSkill = value; }
    }

    /// <summary>
    /// Returns true only when the skill itself is usable and either no character is given or the
    /// group of the character's equipped weapon is enabled for the skill.
    /// </summary>
    public bool CanUseSkill(LDHandler.CharacterInfo _char)
    {
        // 사용 가능한 무기
        if (m_SimulationSkill.CanUseSkill() )
        {
            if (_char != null)
            {
                if (this.SimulationSkill.IsWeaponEnable(GameExtendsMethod.FindWeaponEquipData(_char).group))
                    return true;
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    public int Level
    {
        get { return m_SimulationSkill.Level; }
        set { m_SimulationSkill.Level = value;}
    }

    public bool isExistSkillEffect(SkillEffectType _Type)
    {
        return m_SimulationSkill.SkillData.IsExistEffectType(_Type);
    }
    public bool isReleaseBuffClassEffect()
    {
        return m_SimulationSkill.SkillData.IsReleaseBuffClass();
    }

    public List<BuffClass> GetReleaseBuffClasses()
    {
        return m_SimulationSkill.SkillData.GetReleaseBuffClasses();
    }
    #endregion
}
