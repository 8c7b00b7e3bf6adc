/*
 * Holds one buff from a BuffList row on a combat actor, together with its remaining turn count and
 * three parameters copied from that row. DurationEffectAgent adds it with AddComponent and assigns
 * Agent, BuffData, Creator and Owner in the same frame, before Unity calls Start, which reads the
 * data and the owner. Start plays the buff's start and continuing VFX and may show a damage text.
 * On each turn, UpdateTurnExecute counts down and runs the per-turn effect, and the component
 * destroys itself when the count reaches zero. OnDestroy clears the continuing VFX and calls back
 * into the agent so its list and the owner's buff state stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static _Datatable;

public class DurationEffect : MonoBehaviour
{
    #region Members
    BuffList m_BuffData;
    /// <summary>
    /// Turns left before the component destroys itself. InitDataValue loads it from the row's
    /// duration, and UpdateTurnExecute decrements it.
    /// </summary>
    int m_RemainTurn;
    DurationEffectAgent m_Agent;
    LDMember m_Creator;
    CombatActor m_Owner;

    int m_Param0;
    int m_Param1;
    int m_Param2;

    /// <summary>
    /// Instances of the continuing VFX, kept so OnDestroy can remove them. The start VFX are not
    /// tracked here.
    /// </summary>
    List<VFX> m_DurationVFX = new List<VFX>();
    #endregion

    #region Accessor
    /// <summary>
    /// The next three accessors are write-only. They are set once by DurationEffectAgent.AddEffect.
    /// </summary>
    public DurationEffectAgent Agent
    {
        set { m_Agent = value; }
    }
    public LDMember Creator
    {
        set { m_Creator = value; }
    }
    public CombatActor Owner
    {
        set { m_Owner = value; }
    }

    public int Param0
    {
        get { return m_Param0; }
        set { m_Param0 = value; }
    }

    public int Param1
    {
        get { return m_Param1; }
        set { m_Param1 = value; }
    }

    public int Param2
    {
        get { return m_Param2; }
        set { m_Param2 = value; }
    }

    public int RemainTurn { get { return m_RemainTurn; } }
    /// <summary>
    /// Assigning a different non-null row reloads the turn count and parameters through
    /// InitDataValue. Re-assigning the same row leaves them untouched. Null is stored without any
    /// reset. A freshly added component has a null row, so its first assignment always initialises
    /// it.
    /// </summary>
    public BuffList BuffData
    {
        get { return m_BuffData; }
        set
        {
            if (value != null)
            {
                if (m_BuffData != value)
                {
                    InitDataValue(value);
                }
            }
            m_BuffData = value;
        }
    }

    #endregion

    #region Initialize
	/// <summary>
	/// The agent also calls this directly when a buff of equal priority is reapplied. That restarts
	/// the duration without changing BuffData. For example, a duration-3 buff with 1 turn left goes
	/// back to 3.
	/// </summary>
	public void InitDataValue(BuffList _data)
	{
		m_RemainTurn = _data.duration;
        Param0 = _data.param_0;
        Param1 = _data.param_1;
        Param2 = _data.param_2;
	}
	#endregion

    #region Update/Execute
    /// <summary>
    /// The counter drops before the effect runs. A duration of 3 goes 3→2, 2→1, then 1→0, so it
    /// ticks three times and is destroyed on the third tick. A duration of 0 or 1 ticks once. The
    /// coroutine is returned so a caller can yield on it.
    /// </summary>
    public Coroutine UpdateTurnExecute()
    {
        m_RemainTurn--;
        return StartCoroutine(UpdateTurnExecuteRoutine());
    }
    #endregion

	#region Enum
	/// <summary>
	/// Converted from the row on every read, so BuffData must already be set.
	/// </summary>
	public BuffClass buffClass { get { return TypeHelper.GetEnum<BuffClass>(m_BuffData.buffClass); } }
	#endregion

	public void Start()
	{
		// VFX ids come from a comma-separated string. An empty result plays nothing.
		List<int> lstStart = m_BuffData.invokeVFXIds.GetInts(',');
		if(lstStart.Count > 0)
			m_Owner.GetComponent<VFXPlay>().PlayVFXSelf(VFXPlay.PlayTiming.DurationBuffStart, lstStart);

		List<int> lst = m_BuffData.continueVFXIds.GetInts(',');
        if (lst.Count > 0)
        {
            // The returned instances are stored so they can be destroyed with this effect.
            var instanties = m_Owner.GetComponent<VFXPlay>().PlayVFXSelf(VFXPlay.PlayTiming.DurationBuff, lst);
            m_DurationVFX.AddRange(instanties);
        }

		OnStart ();
	}

    #region Coroutine
    IEnumerator UpdateTurnExecuteRoutine()
    {
        ExecuteEffect();

        if (m_RemainTurn <= 0)
		{
			// Removes only this component, not the actor's GameObject. Unity runs the destruction
			// at the end of the frame, and OnDestroy then notifies the agent.
			Destroy(this);
		}
        // All the work above runs synchronously when the coroutine starts. This yield only ends it
        // one frame later.
        yield return null;
    }
    #endregion

    #region Execute
	/// <summary>
	/// Only stun, silence and shield show a text when the buff starts. Every other class does
	/// nothing here.
	/// </summary>
	void OnStart()
	{
		switch (buffClass)
		{
		case BuffClass.stun:
			m_Owner.OnDamageText (DamageTextType.stun);
			break;
		case BuffClass.sleep:
			break;
		case BuffClass.freeze:
		case BuffClass.stone:
			break;
		case BuffClass.poison:
			break;
		case BuffClass.fire:
		case BuffClass.shock:
		case BuffClass.acid:
			break;
		case BuffClass.silence:
			m_Owner.OnDamageText (DamageTextType.silence);
			break;
		case BuffClass.metamorphose:
		case BuffClass.zombie:
			break;
		case BuffClass.small:
		case BuffClass.big:
			break;
		case BuffClass.shield:
			m_Owner.OnDamageText (DamageTextType.shield);
			break;
		case BuffClass.guard:
			break;
		case BuffClass.guts:
			break;
		case BuffClass.immuneType:
			break;
		case BuffClass.immuneAttr:
			break;
		case BuffClass.changeType:
			break;
		case BuffClass.changeAttr:
			break;
		case BuffClass.regenHP:
			break;
		case BuffClass.immuneDebuff:
			break;
		case BuffClass.immuneCondition:
			break;
		}
	}

    /// <summary>
    /// Per turn, only poison and regenHP act. Poison deals damage using the row's attack type,
    /// attribute, valuePt and atkPer, marked as DamageSourceType.Duration with the creator passed
    /// along. RegenHP heals using valuePt, hpPer and atkPer.
    /// </summary>
    void ExecuteEffect()
    {
        switch (buffClass)
        {
            case BuffClass.stun:
            case BuffClass.sleep:
            case BuffClass.freeze:
            case BuffClass.stone:
                break;
            case BuffClass.poison:
				m_Owner.DoUnderDamage(null,null,SkillArea.alone, (AttackType)m_BuffData.attackType, (Attr)m_BuffData.attr, m_BuffData.valuePt, (float)m_BuffData.atkPer,1.0f,false,0.0f, CombatActor.DamageSourceType.Duration, m_Creator);
                break;
            case BuffClass.fire:
            case BuffClass.shock:
            case BuffClass.acid:
                break;
            case BuffClass.silence:
                break;
            case BuffClass.metamorphose:
            case BuffClass.zombie:
                break;
            case BuffClass.small:
            case BuffClass.big:
                break;
            case BuffClass.shield:
                break;
            case BuffClass.guard:
                break;
            case BuffClass.guts:
                break;
            case BuffClass.immuneType:
                break;
            case BuffClass.immuneAttr:
                break;
            case BuffClass.changeType:
                break;
            case BuffClass.changeAttr:
                break;
            case BuffClass.regenHP:
				m_Owner.DoUnderHeal(m_BuffData.valuePt, (float)m_BuffData.hpPer, (float)m_BuffData.atkPer, m_Creator, DamageTextType.healduration);
                break;
            case BuffClass.immuneDebuff:
                break;
            case BuffClass.immuneCondition:
                break;
        }
    }
    #endregion

    /// <summary>
    /// The null check skips VFX objects already destroyed elsewhere. The agent call is a no-op if
    /// the agent has already taken this effect out of its list.
    /// </summary>
    void OnDestroy()
    {
        if( m_DurationVFX.Count > 0 )
        {
            foreach( var vfx in m_DurationVFX )
            {
                if( vfx != null )
                {
                    ObjectFactory.SafeDestroy(vfx.gameObject) ;
                }
            }
        }

        if (m_Agent != null)
        {
            m_Agent.OnDestroyEffect(this);
        }
    }
}
