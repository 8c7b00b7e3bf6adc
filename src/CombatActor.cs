/*
 * Runs one battle unit on a Spine skeleton: it chooses an action each turn, plays the cast, move,
 * attack and return phases, and applies or receives damage, healing, buffs and resurrection. A
 * turn starts with PrepareSkill, which returns a SkillSource holding either the reserved skill or
 * the weapon's default attack. CastAction, MoveAction, InvokeAction and MoveBackAction then play
 * that source against m_Target, which SetTarget must assign first. CastAction stores the source in
 * m_CurrentSkillSource; when InvokeAction plays the attack clip, its "hit" events fire
 * DoSkillEffectAction with that stored source. Effects pass through DoEffectAction into the
 * damage, heal or resurrection paths, which call DoUnderDamage, setDamage and setHeal on each
 * target actor. Death and revival are coordinated through m_LiveState, the IsDead* flags and the
 * LeanTween fades on this gameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static _Datatable;
using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// 전투 유닛
/// </summary>
public class CombatActor : SpineActor, ICombatAction, IPauseable
{
    /// <summary>
    /// 유닛 HP바
    /// </summary>
    private HPBar m_HpBar = null;
    /// <summary>
    /// Plain accessor for the HP bar widget. DoDeadProcessingRoutine clears duration effects only
    /// when this is set, and OnDestroy destroys the bar's gameObject together with this actor.
    /// </summary>
    public HPBar HpBar
    {
        get{ return m_HpBar; }
        set{ m_HpBar = value; }
    }

    private RectTransform m_HpBarTransform = null;
    /// <summary>
    /// Transform of the HP bar. DirectionHideRoutine fades it through a CanvasGroup that it adds on
    /// demand.
    /// </summary>
    public RectTransform HpBarTransform
    {
        get{ return m_HpBarTransform; }
        set{ m_HpBarTransform = value; }
    }

    /// <summary>
    /// Reads the member data's own flag, not m_LiveState. This class changes m_LiveState separately
    /// in DoDead and in the revival fade, so the two values can differ while those transitions run.
    /// </summary>
    public bool IsLive{ get{ return m_MemberData.isLive; } }

    /// <summary>
    /// Decides dodge, skill points and damage text for an incoming hit. Normal and Skill hits can
    /// be dodged. Duration hits skip the critical multiplier in setDamage and always show duration
    /// text. Duration gets the implicit value 2.
    /// </summary>
    public enum DamageSourceType
    {
        Normal = 0,
        Skill = 1,
        Duration,
    }
    /// <summary>
    /// VictoryComplete
    /// </summary>
    public bool IsVictoryComplete = false;

    /// <summary>
    /// DeadComplete
    /// </summary>
    public bool IsDeadComplete = false;

    /// <summary>
    /// DeadStart
    /// </summary>
    public bool IsDeadStart = false;

    /// <summary>
    /// Starts as Live because that is the enum's zero value. DoDead switches it to Dead only from
    /// Live, which keeps death handling from running twice. The revival fade switches it back to
    /// Live when the fade completes.
    /// </summary>
    private LiveState m_LiveState;
    public enum LiveState
    {
        Live = 0,
        Dead = 1
    }

    /// <summary>
    /// 스킬 사용 직전 이벤트 딜리게이트
    /// </summary>
    public delegate void DelegateUseSkill( GameSkill _skill );
    /// <summary>
    /// Start subscribes UsedSkill here, so firing this event clears the skill points of the skill
    /// about to be used. CastActionRoutine fires it only for a skill that PrepareSkill took from
    /// the reserve.
    /// </summary>
    public DelegateUseSkill OnUseSkill;

    /// <summary>
    /// 사망 이벤트 딜리게이트
    /// </summary>
    public delegate void DelegateVOID();
    /// <summary>
    /// Raised from DoDeadProcessingRoutine once the death animation has begun. DoDead, which only
    /// changes state and notifies the battle logic, does not raise it.
    /// </summary>
    public DelegateVOID OnDead;

    /// <summary>
    /// 부활 이벤트 딜리게이트
    /// </summary>
    public DelegateVOID OnRessurection;

    /// <summary>
    /// 회복해
    /// </summary>
    public DelegateOnDamageText OnHeal;

    /// <summary>
    /// 데미지 텍스트 처리 딜리게이트
    /// </summary>
    /// <param name="_dmg">데미지 값</param>
    public delegate void DelegateOnDamageText( DamageTextType _type, int _dmg = 0, int _defensedValue = 0 );
    /// <summary>
    /// Receives the damage number, the miss and immunity markers and the revival marker from
    /// DoUnderDamageRoutine and the revival routine. The third argument carries the amount a shield
    /// absorbed.
    /// </summary>
    public DelegateOnDamageText OnDamageText;

	/// <summary>
	/// 플레이스(진형) 인덱스
	/// 다른 진영의 매칭 플레이스를 찾을때 유용하다
	/// </summary>
	public int m_PlaceIndex = -1;

    /// <summary>
    /// 때린놈 가리키는 포인터
    /// </summary>
    public CombatActor m_Hitter;

    /// <summary>
    /// Battle data for this unit. It must be assigned before Start runs, because Start reads isLive
    /// and almost every method reads its CharacterInformation.
    /// </summary>
    public LDMember m_MemberData;

    /// <summary>
    /// Current victim, set through SetTarget. The cast, move, attack and return routines read it,
    /// and HitEnermy reads it again when each delayed hit fires.
    /// </summary>
    private LDMember m_Target = null;
    
    // 이동원점
    private Vector3 m_SaveOriginPos;

    /// <summary>
    /// Written in CastActionRoutine and read by HitEnermy when an animation hit event fires, so a
    /// cast must run before the attack clip's hits land. ClearSkillData sets it back to null.
    /// </summary>
    private SkillSource m_CurrentSkillSource = null;

    /// <summary>
    /// Created or fetched in Start. DoUnderRessurectionRoutine replaces it with a newly added
    /// component, so references taken before a revival point to the old agent.
    /// </summary>
    private DurationEffectAgent m_DurationEffectAgent = null;
    public DurationEffectAgent DurationEffectAgent{ get{ return m_DurationEffectAgent; } }

    /// <summary>
    /// A skill queued for this unit, either from outside or by PrepareSkill's AI. PrepareSkill
    /// clears it only once the skill finds a target and moves into m_UsedReserveSkill.
    /// </summary>
    private GameSkill m_ReserveSkill = null;
    public GameSkill ReserveSkill
    {
        get{ return m_ReserveSkill;  }
        set{ m_ReserveSkill = value;  }
    }

    /// <summary>
    /// Handoff from PrepareSkill to CastActionRoutine. It is non-null only when the chosen source
    /// came from the reserve, and CastActionRoutine fires OnUseSkill, calls Use and clears it.
    /// </summary>
    private GameSkill m_UsedReserveSkill = null;

    private List<GameSkill> m_GameSkills = new List<GameSkill>();
    public List<GameSkill> GameSkills{ get{ return m_GameSkills; } }

    private bool isMyTurn = false;
    public bool IsMyTurn
    {
        get{ return isMyTurn; }
        set{ isMyTurn = value; }
    }

    /// <summary>
    /// Maps an animation type to this member's clip name and plays it. It returns PlayAni's result,
    /// which CastActionRoutine checks before it waits out the cast time.
    /// </summary>
    public bool PlayMotion(string _aniType)
    {
        string aniName = GameExtendsMethod.FindAniClipName(m_MemberData, _aniType);
        return PlayAni(aniName, true, true);
    }

    protected override void Start()
    {
        base.Start();

        // Home position for MoveBackActionRoutine. Only PlaceChangeMoveTo changes it later, so the
        // unit always returns here after attacking unless its place is changed.
        m_SaveOriginPos = m_Trans.position;

        // The component may already exist, so the existing one is reused rather than doubled.
        m_DurationEffectAgent = this.gameObject.GetOrAddComponent<DurationEffectAgent>();

        SkeletonUtility skUtility = CurrnetSnapShot.Utility;
        gameObject.GetOrAddComponent<VFXPlay>();

        OnUseSkill += UsedSkill;

        // A unit that enters battle already dead is hidden at once, with no death animation or
        // OnDead event.
        if( !m_MemberData.isLive ) 
        {
            SetDead();
        }
    }    

    /// <summary>
    /// 캐릭터를 죽여버린다
    /// </summary>
    private void SetDead()
    {
        // Alpha 0 makes the skeleton invisible without disabling the object, so resurrection can
        // fade it back in. IsDeadStart is reset so that a later death after a revival passes the
        // guard in DoDeadProcessingRoutine again.
        CurrnetSnapShot.SkelAni.skeleton.A = 0.0f;

        if( Shadow != null )
        {
            Shadow.gameObject.SetActive(false);
        }

        IsDeadComplete = true;
        IsDeadStart = false;
    }

    /// <summary>
    /// Mirror of SetDead, called by the revival routine after its fade-in has finished.
    /// </summary>
    private void SetLive()
    {
        CurrnetSnapShot.SkelAni.skeleton.A = 1.0f;

        if( Shadow != null )
        {
            Shadow.gameObject.SetActive(true);
        }

        IsDeadComplete = false;
        IsDeadStart = false;
    }

    /// <summary>
    /// Resets points only for skills in this actor's own list. A skill that belongs to another unit
    /// is ignored.
    /// </summary>
    public void UsedSkill( GameSkill _Skill )
    {
        if(m_GameSkills.Contains( _Skill ))
        {
            _Skill.SkillPoint = 0;
        }
    }

    /// <summary>
    /// Adds the same amount to every owned skill. No upper bound is applied here.
    /// </summary>
    public void AddSkillPoint( int _point )
    {
        foreach( var gskill in m_GameSkills )
        {
            gskill.SkillPoint += _point;
        }
    }

    /// <summary>
    /// Each skill draws its own rate, and the result is truncated toward zero. For example,
    /// maxSkillPoint 100 and a rate of 0.374 give 37 points.
    /// </summary>
    public void SetSkillPointRateRandom( float min, float max )
    {
        foreach( var gskill in m_GameSkills )
        {
            float rate = UnityEngine.Random.Range(min, max);
            gskill.SkillPoint = (int)(gskill.maxSkillPoint*rate);
        }
    }

    /// <summary>
    /// 스킬 추가
    /// </summary>
    public void AddSkill(GameSkill _skill)
    {
        // Parents the skill's object under this actor and appends it. List order is the priority
        // order for PrepareSkill's release and fallback loops.
        this.gameObject.AddChild( _skill );
        m_GameSkills.Add( _skill );
    }
    public void SetTarget(LDMember _target) 
    { 
        m_Target = _target; 
    }
    
    //
    // 개별 스킬 이벤트 함수들
    //
    /// <summary>
    /// 캐릭터가 기본적으로 갖고 있는 평타를 시전한다.
    /// </summary>
    public SkillSource MakeNormalAttack()
    {
        SkillSource skillFrom = new SkillSource();

        _Datatable.ItemEquip weponEquip = GameExtendsMethod.FindWeaponEquipData(m_MemberData);
        // The default attack comes from the equipped weapon's defaultAttack id. If no weapon
        // record is found, reading the field throws.
        int defaultAttackSkillId = weponEquip.defaultAttack;
        
        skillFrom = new SkillSource();
        skillFrom.SkillFromType = SkillSource.Type.NoramlAttack;

        Skill tableSkillData = GameExtendsMethod.FindSkillData(Datatable.Inst.dtSkill, defaultAttackSkillId, 1);
        // The default attack is always built at level 1, whatever the unit's level.
        SimulationSkill simulSkill = new SimulationSkill();
        simulSkill.skillId = defaultAttackSkillId;
        simulSkill.level = 1;
        simulSkill.OnUpdated();

        skillFrom.SimulSkill = simulSkill;

        return skillFrom;
    }

    /// <summary>
    /// 캐릭터가 해야할 행동을 결정한다. 
    /// </summary>
    /// <returns>The skill.</returns>
    public SkillSource PrepareSkill()
    {
        // Starts as null. It falls back to MakeNormalAttack when silence is active, when no usable
        // reserved skill exists, or when the reserved skill finds no target.
        SkillSource returnSkillFrom = null;

        // A silenced unit skips all skill logic, including an externally reserved skill, and
        // performs a normal attack.
        if( IsContainBuffClass( BuffClass.silence )  == false )
        {
            if( m_ReserveSkill == null )
            {
                // Only enemies and units in auto mode pick a skill themselves. A player unit under
                // manual control uses whatever ReserveSkill was set from outside.
                if( m_MemberData.IsEnemy || BattleManager.inst.AutoMode )
                {
                {
                        //부활
                        var skill = GameExtendsMethod.FindEffectTypeSkill( m_GameSkills, SkillEffectType.ressurection ).FindFirstCanUseSkill( m_MemberData.CharacterInformation );
                        // The AI checks skills in priority order: resurrection first, then heal,
                        // then a skill that releases a buff class present on its target, then the
                        // first usable skill.
                        if( skill != null )
                        {
                            var target = BattleManager.inst.FindSkillTarget(skill.SimulationSkill, m_MemberData);
                            if( target != null )
                            {
                                m_ReserveSkill = skill;
                            }

                            // For enemies, a resurrection skill that has a target is kept only at
                            // low HP. For example, a threshold of 0.5 with HpRate 0.6 drops it and
                            // lets the heal check run.
                            if( m_ReserveSkill != null && m_MemberData.IsEnemy == true )
                            {
                                if( m_MemberData.HpRate <= m_ReserveSkill.SimulationSkill.SkillSetData.skillUseHPRate )
                                {
                                    
                                }
                                else
                                {
                                    m_ReserveSkill = null;
                                }
                            }
                        }

                        //힐러
                        if( m_ReserveSkill == null )
                        {
                            // The heal is chosen only if BattleManager finds a target for it.
                            skill = GameExtendsMethod.FindEffectTypeSkill( m_GameSkills, SkillEffectType.heal ).FindFirstCanUseSkill( m_MemberData.CharacterInformation );
                            if( skill != null )
                            {
                                var target = BattleManager.inst.FindSkillTarget(skill.SimulationSkill, m_MemberData);
                                if( target != null )
                                {
                                    m_ReserveSkill = skill;
                                }
                            }
                        }

                        // The same enemy HP gate applies again. It also re-checks a resurrection
                        // skill that has already passed it, which changes nothing because the
                        // values are the same.
                        if( m_ReserveSkill != null && m_MemberData.IsEnemy == true )
                        {
                            if( m_MemberData.HpRate <= m_ReserveSkill.SimulationSkill.SkillSetData.skillUseHPRate )
                            {
                                
                            }
                            else
                            {
                                m_ReserveSkill = null;
                            }
                        }

                        //해제 스킬
                        if( m_ReserveSkill == null )
                        {
                            // A release skill is picked only when the target it would hit carries
                            // at least one of the buff classes it removes. The first match in list
                            // order wins.
                            foreach( var _skill in m_GameSkills )
                            {
                                if( _skill.CanUseSkill(m_MemberData.CharacterInformation) )
                                {
                                    if( _skill.isReleaseBuffClassEffect() == true )
                                    {
                                        LDMember target = BattleManager.inst.FindSkillTarget(_skill.SimulationSkill, m_MemberData);
                                        if( target != null )
                                        {
                                            var _releaseBuffList = _skill.GetReleaseBuffClasses();
                                            var _effectlist = target.m_MemberActor.DurationEffectAgent.IsContainBuffClass(_releaseBuffList.ToArray());

                                            if( _effectlist == true )
                                            {
                                                m_ReserveSkill = _skill;
                                                break;
                                            }
                                        }    
                                    }
                                }
                            }
                        }

                        if( m_ReserveSkill == null )
                        {
                            // Fallback: the first usable skill in list order. An enemy skips any
                            // skill whose skillUseHPRate is below its current HpRate.
                            foreach( var _skill in m_GameSkills )
                            {
                                if( _skill.CanUseSkill(m_MemberData.CharacterInformation) )
                                {
                                    if( m_MemberData.IsEnemy )
                                    {
                                        if( m_MemberData.HpRate <= _skill.SimulationSkill.SkillSetData.skillUseHPRate )
                                        {
                                            m_ReserveSkill = _skill;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        m_ReserveSkill = _skill;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                    
                    
                }
            }

            // Usability is checked again here because an externally set ReserveSkill did not go
            // through the AI checks above.
            if( m_ReserveSkill != null && m_ReserveSkill.CanUseSkill( m_MemberData.CharacterInformation ) )
            {
                returnSkillFrom = new SkillSource();
                returnSkillFrom.SkillFromType = SkillSource.Type.Skill;
                returnSkillFrom.SimulSkill = m_ReserveSkill.SimulationSkill;

                LDMember target = BattleManager.inst.FindSkillTarget( returnSkillFrom.SimulSkill, m_MemberData );
                // Without a target the turn becomes a normal attack, but ReserveSkill stays set
                // and is tried again next turn.
                if (target == null)
                {                    
                    returnSkillFrom = null;
                }
                else
                {
                    // Passing the skill to m_UsedReserveSkill defers its OnUseSkill event and Use
                    // call until CastActionRoutine actually runs.
                    m_UsedReserveSkill = m_ReserveSkill;
                    ReserveSkill = null;
                }
            }
        }

        if( returnSkillFrom == null )
        {
            returnSkillFrom = MakeNormalAttack();
        }

        return returnSkillFrom;
    }
    
    //
    // 시전 
    //
    public Coroutine CastAction( SkillSource _skillFrom )
    {
        // Runs the cast phase as a coroutine on this actor. Callers can yield on the returned
        // Coroutine before starting the move phase.
        return StartCoroutine( CastActionRoutine( _skillFrom ) );
    }
    IEnumerator CastActionRoutine( SkillSource _skillFrom )
    {
        SimulationSkill _SimulSkill = _skillFrom.SimulSkill;
    
        // A normal attack leaves this null, so its skill points are not reset and no Use call is
        // made.
        if( m_UsedReserveSkill != null )
        {
            if( OnUseSkill != null )
                OnUseSkill( m_UsedReserveSkill );
            m_UsedReserveSkill.Use();
            m_UsedReserveSkill = null;
        }
        
        ItemEquip weponEquip = GameExtendsMethod.FindWeaponEquipData(m_MemberData);

        // Must be set here, before InvokeAction schedules hit events, because HitEnermy reads this
        // field when they fire.
        m_CurrentSkillSource = _skillFrom;
    
        SkillType _skillType = (SkillType)_SimulSkill.SkillData.skillType;

        switch( _skillType )
        {
            case SkillType.basicattack:
                // A basic attack earns points only against the opposite side. m_Target must
                // already be set, or this line throws.
                if( m_MemberData.IsEnemy != m_Target.IsEnemy )
                {
                     m_MemberData.AddSkillPointByType(SkillPointType.atkwithdefault);
                }
                break;
            case SkillType.active:
                m_MemberData.AddSkillPointByType(SkillPointType.atkwithactive);
                break;
        }

        // The VFX target list comes from the first action event's area. With no event ids it is
        // just m_Target. The move, attack and return routines repeat this same lookup.
        List<int> actionEventIds = _skillFrom.SimulSkill.SkillData.actionEventIds.GetInts(',');
        List<LDMember> targets = new List<LDMember>(){m_Target};
        if(actionEventIds != null && actionEventIds.Count > 0)
        {
            int skillEventID = actionEventIds[0];
            _Datatable.SkillActionEvent skillEventData = Datatable.Inst.dtSkillActionEvent[skillEventID];

            targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          m_Target,
                          (SkillArea)skillEventData.skillArea);
        }

        var ints = _SimulSkill.SkillData.castVFXIds.GetInts(',');
        GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.Cast, ints, targets);
        
        if( !string.IsNullOrEmpty(_SimulSkill.SkillData.castAnim) )
        {
            Sounds.Play( _SimulSkill.SkillData.castSound );

            if( PlayMotion( _SimulSkill.SkillData.castAnim ) )
            {
                // The wait uses the table's castTime rather than the clip length, and it happens
                // only when castAnim is set and the clip started.
                yield return new WaitForSeconds( (float)_SimulSkill.SkillData.castTime );
            }
        }
    }
    
    //
    // 이동
    //
    /// <summary>
    /// 점프 무빙
    /// </summary>
    /// <param name="_targetPos"></param>
    /// <param name="_middleHight"></param>
    /// <param name="_time"></param>
    /// <returns></returns>
    private Coroutine JumpMoveTo(Vector3 _targetPos, float _middleHight, float _time)
    {
        // Starts the jump coroutine. Callers yield on the result to wait for landing.
        return StartCoroutine(JumpMoveToRoutine(_targetPos, _middleHight, _time));
    }
    /// <summary>
    /// Moves along a parabola-like path using three tweens on this gameObject. X moves linearly for
    /// the full time, Y rises to the apex in half the time and falls in the other half, and the
    /// shadow slides along the straight line.
    /// </summary>
    IEnumerator JumpMoveToRoutine(Vector3 _targetPos, float _middleHight, float _time)
    {   
        float fHalfTime = _time * 0.5f;
        
        // The apex sits above the midpoint of start and target. For example, from (0,0) to (4,2)
        // with a height of 1 the apex is at y 2, reached at half time, and the fall then ends at y
        // 2.
        Vector3 VectorCenterPos = this.transform.position + (_targetPos - this.transform.position) * 0.5f;
        VectorCenterPos.y += _middleHight;
        
        // One vector is captured by both the X and Y callbacks, so each writes only its own axis
        // and the transform receives both.
        Vector3 UpdatePoint = this.transform.position;
        LeanTween.value(this.gameObject, this.transform.position.x, _targetPos.x, _time).setOnUpdate(
        (x) => {
            UpdatePoint.x = x;
            this.transform.position = UpdatePoint;
        });

        LeanTween.value(this.gameObject, this.transform.position.y, VectorCenterPos.y, fHalfTime).setEase(
            LeanTweenType.easeOutQuart).setOnUpdate(
            (x) => {
                UpdatePoint.y = x;
                this.transform.position = UpdatePoint;
            }).setOnComplete(
            () => {
                // The descent tween starts only when the ascent completes, and it starts from the
                // current y, the apex.
                LeanTween.value(this.gameObject, this.transform.position.y, _targetPos.y, fHalfTime).setEase(
                    LeanTweenType.easeInQuart).setOnUpdate(
                    (x) => {
                        UpdatePoint.y = x;
                        this.transform.position = UpdatePoint;
                    });
            });
            
          LeanTween.value(
                        this.gameObject,
                        this.transform.position,
                        _targetPos,
                        _time).setOnUpdate(
                        (Vector3 x) => {
                            if( Shadow != null )
                            {
                                // The shadow follows the straight start-to-target line, so it
                                // stays on the ground while the body arcs.
                                Shadow.transform.position = x;
                            }
                        }, null).setOnComplete(
                        () => {
                            //셰도우 위치 잡아주기
                            if( Shadow != null )
                            {
                                // On completion the shadow snaps back to its parent's origin,
                                // which leaves it under the unit again.
                                Shadow.transform.localPosition = Vector3.zero;
                            }
                        });
 
        // The X tween lasts the full time, so the loop keeps waiting while the descent tween is
        // started. Any other tween on this gameObject also extends the wait.
        while( LeanTween.isTweening( this.gameObject ) )
        {
            yield return null;
        }
    } 
    //
    // 이동 처리
    // 
    public Coroutine MoveAction( SkillSource _skillData )
    {
        return StartCoroutine( MoveActionRoutine( _skillData) );
    }
    /// <summary>
    /// Computes a standing point beside the target, then plays the optional start clip, travels by
    /// straight tween, jump or teleport, and plays the optional end clip.
    /// </summary>
    IEnumerator MoveActionRoutine( SkillSource _skillFrom )
    {
        SimulationSkill _SimulSkill = _skillFrom.SimulSkill;

        if(m_Target == null || m_Target.m_MemberActor == null || m_Target.m_MemberActor.m_Trans == null)
        {
            Debug.LogError(m_Target);
        }
        // Cast effects stop as soon as the unit starts moving.
        GetComponent<VFXPlay>().RemoveVFX(VFXPlay.PlayTiming.Cast);

        Vector3 TargetUnitPos = m_Target.m_MemberActor.m_Trans.position;
        ItemEquip atttackerWeponEquip = GameExtendsMethod.FindWeaponEquipData(m_MemberData);
        
        Skin attackerSkinData = m_MemberData.CharacterInformation.FindSkinData();
        Skin targetSkinData = m_Target.CharacterInformation.FindSkinData();

        float CastScale = (float)m_MemberData.CharacterInformation.dtCharacter.scale;
        TargetPosType targetPosType = TypeHelper.GetEnum<TargetPosType>(_SimulSkill.SkillData.targetPosType);
        float TargetScale, TargetVol;
        // For line and all skills the destination is a formation point from the position table,
        // and the target's size is ignored by zeroing its scale and volume.
        if(targetPosType == TargetPosType.line || targetPosType == TargetPosType.all)
        {
            TargetScale = 0;
            TargetVol = 0;

            TargetUnitPos = GetTargetPosTypePosition(m_Target, targetPosType);
        }
        else
        {
            TargetScale = (float)m_Target.CharacterInformation.dtCharacter.scale;
            TargetVol = (float)targetSkinData.vol;
        }

        float Dist = (float)_SimulSkill.SkillData.dist;
        float Height = (float)_SimulSkill.SkillData.moveDestOffset;

        // The gap scales with the attacker's size and the target's body volume. For example, dist
        // 1.5 at caster scale 1 plus vol 0.8 at target scale 1.2 gives an XOffset of 2.46.
        float XOffset = Dist * CastScale + TargetVol * TargetScale;
        float YOffset = Height * CastScale;

        // Player units stop on the target's left by subtracting the offset, and enemies stop on
        // its right.
        TargetUnitPos.x += (m_MemberData.IsEnemy == false ? -XOffset : XOffset );
        TargetUnitPos.y += YOffset;

		if( !string.IsNullOrEmpty( _SimulSkill.SkillData.moveStartAnim ) )
		{
            Sounds.Play(_SimulSkill.SkillData.moveSound);

            string moveStartClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _SimulSkill.SkillData.moveStartAnim);

            // The wait uses the clip's own duration and happens only when PlayAni reports the clip
            // started.
            if ( PlayAni(moveStartClipName, false, true) )
            {
                float time = GetAniDuration(moveStartClipName);
                yield return new WaitForSeconds( (float)time );
            }
		}

        // With a move clip the unit travels visibly. Without one, only move == 1 teleports it, and
        // any other value leaves it where it stands.
        if( !string.IsNullOrEmpty(_SimulSkill.SkillData.moveAnim) )
        {
            List<int> actionEventIds = _skillFrom.SimulSkill.SkillData.actionEventIds.GetInts(',');
            List<LDMember> targets = new List<LDMember>(){m_Target};
            if(actionEventIds != null && actionEventIds.Count > 0)
            {
                int skillEventID = actionEventIds[0];
                _Datatable.SkillActionEvent skillEventData = Datatable.Inst.dtSkillActionEvent[skillEventID];

                targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          m_Target,
                          (SkillArea)skillEventData.skillArea);
            }

            var ints = _SimulSkill.SkillData.moveVFXIds.GetInts(',');
            GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.MoveStart, ints, targets);

            // 이동시 애니메이션이 필요한 경우
            string moveClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _SimulSkill.SkillData.moveAnim);
            PlayAni(moveClipName, true, true);

            // A moveType of 2 takes the jump path, with moveOffset as the arc height. Every other
            // value uses a straight LeanTween move of the same duration.
            if( _SimulSkill.SkillData.moveType == 2 ) //moveType
            {
                yield return JumpMoveTo( TargetUnitPos, (float)_SimulSkill.SkillData.moveOffset, (float)_SimulSkill.SkillData.moveTime);
            }
            else
            {
                LeanTween.move( this.gameObject, TargetUnitPos, (float)_SimulSkill.SkillData.moveTime);

                // Waits until the move tween, and any other tween on this gameObject, has
                // finished.
                while( LeanTween.isTweening(this.gameObject) )
                {
                    yield return null;
                }
            }
        }
        else
        {
            if( _SimulSkill.SkillData.move == 1 ) //move == 1
            {
                // 곧바로 이동한다
                m_Trans.position = TargetUnitPos;
            }
        }
        
    	//대기 //moveEndAnim
        if( !string.IsNullOrEmpty( _SimulSkill.SkillData.moveEndAnim ) )
        {
            string moveEndClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _SimulSkill.SkillData.moveEndAnim);
            // The end clip is waited out only when it actually started.
            if( PlayAni( moveEndClipName, false, true ))
			{
	            float time = GetAniDuration( moveEndClipName );
	            yield return new WaitForSeconds( (float)time );
			}
        }
    }

    /// <summary>
    /// 스킬 타겟에 따른 위치
    /// </summary>
    /// <param name="_target"></param>
    /// <param name="_type"></param>
    /// <returns></returns>
    public static Vector3 GetTargetPosTypePosition( LDMember _target, TargetPosType _type )
    {
        // Table keys start at 100 for player-side targets and 200 for enemies. For line, positions
        // 0 to 2 use slot 1 and higher positions use slot 4, so an enemy at position 4 reads entry
        // 204. Any other type returns Vector3.zero.
        int IndexBase = _target.IsEnemy == false ? 100 : 200;

        Vector3 TargetUnitPos = Vector3.zero;

        switch( _type )
        {
            case TargetPosType.line:
            {
                // The target's transform supplies the z value. Only x and y are then replaced from
                // the table.
                TargetUnitPos = _target.m_MemberActor.transform.position;

                int targetTableIndex  = 1;
                if( _target.m_PositionIndex < 3 )
                {
                    targetTableIndex = (int)1;
                }
                else
                {
                    targetTableIndex = (int)4;
                }

                TargetUnitPos.x = (float)Datatable.Inst.dtBattlePosition[IndexBase + targetTableIndex].x;
                TargetUnitPos.y = (float)Datatable.Inst.dtBattlePosition[IndexBase + targetTableIndex].y;
            }
            break;
            case TargetPosType.all:
            {
                Vector3 rowFirst  = new Vector3((float)Datatable.Inst.dtBattlePosition[IndexBase + 1].x, 
                                                (float)Datatable.Inst.dtBattlePosition[IndexBase + 1].y);
                Vector3 rowEnd    = new Vector3((float)Datatable.Inst.dtBattlePosition[IndexBase + 4].x,
                                                (float)Datatable.Inst.dtBattlePosition[IndexBase + 4].y);
                // The point is the midpoint of slots 1 and 4. For example, (2,1) and (6,1) give
                // (4,1), with z 0.
                TargetUnitPos = rowFirst + (rowEnd - rowFirst) * 0.5f;
            }
            break;
        }

        return TargetUnitPos;
    }
        
    public Coroutine InvokeAction( SkillSource _skillData )
    {
        return StartCoroutine( InvokeActionRoutine( _skillData) );
    }
    /// <summary>
    /// Plays action VFX and the attack clip, schedules the clip's hit events, then waits for the
    /// clip length plus actionDelay. The damage itself happens in the delayed HitEnermy calls, not
    /// in this routine.
    /// </summary>
    IEnumerator InvokeActionRoutine( SkillSource _skillFrom )
    {
        _Datatable.Skill _skillData = _skillFrom.SimulSkill.SkillData;

        List<int> actionEventIds = _skillFrom.SimulSkill.SkillData.actionEventIds.GetInts(',');
        List<LDMember> targets = new List<LDMember>(){m_Target};
        if(actionEventIds != null && actionEventIds.Count > 0)
        {
            int skillEventID = actionEventIds[0];
            _Datatable.SkillActionEvent skillEventData = Datatable.Inst.dtSkillActionEvent[skillEventID];

            targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          m_Target,
                          (SkillArea)skillEventData.skillArea);
        }

        var ints = _skillData.actionVFXIDs.GetInts(',');
        GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.Action, ints, targets);

        //어택 액션	
        string attackClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _skillData.action);
        // If no clip name is found, only the VFX play. No hits are scheduled and the routine ends
        // at once.
        if( !string.IsNullOrEmpty( attackClipName ) )
        {
            Sounds.Play( _skillData.actionSound );

            PlayAni( attackClipName, false, true );

            // With a positive delay, idle is queued after the attack clip, so the unit idles
            // during the extra wait instead of holding the last frame.
            if( _skillData.actionDelay > 0 )
            {
                string _idleClipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.idle);
                AddAni( _idleClipName, true );
            }

            float time = GetAniDuration( attackClipName );
            // Hits are scheduled before the wait, so their timers run alongside the animation from
            // its first frame.
            CheckHitEvent( attackClipName );
            yield return new WaitForSeconds((float)time);
            yield return new WaitForSeconds( (float)_skillData.actionDelay );
        }
    }
    
    /// <summary>
    /// Collects the time of every Spine event named "hit" in the clip and schedules one HitEnermy
    /// call per time. Each call uses the next action event id. For example, hits at 0.2, 0.4 and
    /// 0.6 with ids "11,12,13" apply 11, 12 and 13 in turn. A missing clip makes _Ani null.
    /// </summary>
    void CheckHitEvent(string _clipName)
    {
        string _EventName = "hit";
    
        Spine.Animation _Ani = CurrnetSnapShot.SkelAni.skeleton.data.FindAnimation(_clipName);
        
        List<float> eventTimeList = new List<float>();
        foreach( var ani in _Ani.Timelines )
        {
            EventTimeline eventLine = ani as EventTimeline;
            if( eventLine != null )
            {
                for( int i = 0; i < eventLine.Events.Length; i++)
                {
                    var ev = eventLine.Events[i];
                    if (ev.Data.name.Equals(_EventName) == true )
                    {
                        // For an EventTimeline, Frames[i] is the time in seconds of Events[i], so
                        // it can serve directly as a delay.
                        eventTimeList.Add(eventLine.Frames[i]);
                    }                        
                }
            }
        }
        
        foreach ( var time in eventTimeList )
        {
            LeanTween.delayedCall(time, HitEnermy);
        }
        
        // A clip without hit events logs an error, and the skill then has no effect.
        if (eventTimeList.Count <= 0)
        {
            Debug.LogError("AniName : " + _clipName +", hitTime is empty.");
        }
    }

    /// <summary>
    /// Reads m_Target and m_CurrentSkillSource at the moment the event fires, so changing either
    /// during the attack clip changes what the hit applies to.
    /// </summary>
    void HitEnermy()
    {
        if( m_Target != null ) {
            DoSkillEffectAction(m_Target, m_CurrentSkillSource);
        }
        else
        {
            Debug.LogError("HitEnermy(hit) Target is NULL!!!");
        }
    }

    /// <summary>
    /// idle 애니 재생
    /// </summary>
    public void PlayIdle()
    {
        string _idleClipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.idle);
        PlayAni(_idleClipName, true, true);
    }

    /// <summary>
    /// stun 애니 재생
    /// </summary>
    public void PlayStun()
    {
        string _idleClipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.stun);
        PlayAni(_idleClipName, true, true);
    }

    /// <summary>
    /// Clears only the stored source. m_Target and the reserve fields are left as they are.
    /// </summary>
    public void ClearSkillData()
    {
        m_CurrentSkillSource = null;
    }

    public Coroutine MoveBackAction( SkillSource _skillData)
    {
        return StartCoroutine( MoveBackActionRoutine( _skillData) );
    }
    /// <summary>
    /// Mirrors MoveActionRoutine but heads for m_SaveOriginPos. It ends in idle and always waits
    /// moveBackDelay at the end.
    /// </summary>
    IEnumerator MoveBackActionRoutine( SkillSource _skillFrom )
    {
        _Datatable.Skill _skillData = _skillFrom.SimulSkill.SkillData;

        ItemEquip atttackerWeponEquip = GameExtendsMethod.FindWeaponEquipData(m_MemberData);

        //위치 복귀
        if( !string.IsNullOrEmpty( _skillData.moveBackStartAnim ) )
        {
            Sounds.Play(_skillData.moveBackSound);

            string ClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _skillData.moveBackStartAnim);
            if ( PlayAni(ClipName, false, true) )
            {
                float time = GetAniDuration(ClipName);
                yield return new WaitForSeconds( (float)time );
            }
        }

        string _idleClipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.idle);

        if( !string.IsNullOrEmpty(_skillData.moveBackAnim) )
        {
            List<int> actionEventIds = _skillFrom.SimulSkill.SkillData.actionEventIds.GetInts(',');
            List<LDMember> targets = new List<LDMember>(){m_Target};
            if(actionEventIds != null && actionEventIds.Count > 0)
            {
                int skillEventID = actionEventIds[0];
                _Datatable.SkillActionEvent skillEventData = Datatable.Inst.dtSkillActionEvent[skillEventID];

                targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          m_Target,
                          (SkillArea)skillEventData.skillArea);
            }

            var ints = _skillData.moveBackVFXIds.GetInts(',');
            GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.MoveBack, ints, targets);
            //이동시 애니메이션이 필요한 경우

            string moveBackClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _skillData.moveBackAnim);
            PlayAni(moveBackClipName, true, true);

            // A moveBackType of 2 jumps home with moveBackOffset as the arc height. Other values
            // tween straight home.
            if( _skillData.moveBackType == 2 ) //moveBackType
            {
                yield return JumpMoveTo( this.m_SaveOriginPos, (float)_skillData.moveBackOffset, (float)_skillData.moveBackTime);
            }
            else
            {
                LeanTween.move( this.gameObject, m_SaveOriginPos, (float)_skillData.moveBackTime);

                while( LeanTween.isTweening(this.gameObject) )
                {
                    yield return null;
                }
            }
        }
        else
        {
            // The instant return is gated by the same move field as the forward teleport, so both
            // directions match.
            if( _skillData.move == 1 ) //move == 1
            {
                //곧바로 이동한다
                m_Trans.position = m_SaveOriginPos;
            }
        }
        
        // With an end clip, idle is queued after it. Without one, idle replaces the move-back clip
        // at once.
        if( !string.IsNullOrEmpty( _skillData.moveBackEndAnim ) )
        {
            string moveBackClipName = GameExtendsMethod.FindAniClipName(m_MemberData, _skillData.moveBackEndAnim);
            if ( PlayAni( moveBackClipName, false, true ))
            {
                AddAni( _idleClipName, true );
                float time = GetAniDuration(moveBackClipName);
                yield return new WaitForSeconds( (float)time );
            }
        }
        else
        {
            PlayAni( _idleClipName, true, true );
        }

        yield return new WaitForSeconds( (float)_skillData.moveBackDelay );
    }
    
     /// <summary>
    /// 스킬 이팩트 처리 [ 타입 ]
    /// </summary>
    public Coroutine DoEffectAction( 
        LDMember targetUnit, SkillSource _skillData, _Datatable.SkillActionEvent _skillEventData, SkillArea _area)
    {
        // Looks up the effect named by the action event. It first strips matching buff classes
        // from targetUnit alone, then dispatches on the effect type. Buff effects take the heal
        // path. An unknown type logs an error and returns null.
        _Datatable.SkillEffect skillEffector = Datatable.Inst.dtSkillEffect[_skillEventData.skillEffectId];

        if( skillEffector.IsReleaseBuffClass() == true )
        {
            var buffClassList = skillEffector.GetReleaseBuffClasses();
            // Release applies only to the primary targetUnit, not to the other targets of the
            // area.
            var durationEffects = targetUnit.m_MemberActor.DurationEffectAgent.GetEffectsByBuffClass( buffClassList.ToArray() );

            if( durationEffects != null && durationEffects.Count > 0)
            {
                foreach( var effect in durationEffects )
                {
                    targetUnit.m_MemberActor.DurationEffectAgent.RemoveEffect( effect );
                }
            }
        }

        SkillEffectType skillEffectType = (SkillEffectType)skillEffector.effectType;
        switch(skillEffectType)
        {
            case SkillEffectType.attack:
                return DoDamageAction(targetUnit, _skillData, _skillEventData, skillEffector, _area);
            case SkillEffectType.heal:
            case SkillEffectType.buff:
                return DoHealAction(targetUnit, _skillData, _skillEventData, skillEffector, _area);
            case SkillEffectType.ressurection:
                return DoRessurection(targetUnit, _skillData, _skillEventData, skillEffector, _area);
            default:
                Debug.LogError("DoEffectAction() error... SkillEffectType : " + skillEffectType);
                break;
        }
        return null;
    }

    Coroutine DoUnderDurationEffect(SkillSource _skill, _Datatable.SkillActionEvent _skillEventData, _Datatable.SkillEffect _skillEffectData, LDMember _Caster)
    {
        // Hands the effect to this actor's own agent, with the caster as its source. It returns
        // null, so a yield on it waits nothing.
        m_DurationEffectAgent.ProcessEffect(_Caster, _skillEffectData);
        return null;
    }
    
    public Coroutine DoRessurection(LDMember targetUnit, SkillSource _skillFrom, _Datatable.SkillActionEvent _skillEventData, _Datatable.SkillEffect _skillEffectData, SkillArea _area)
    {
        return StartCoroutine(DoRessurectionRoutine(targetUnit, _skillFrom, _skillEventData, _skillEffectData, _area));
    }
    /// <summary>
    /// Starts resurrection on every target in the area, then waits frame by frame for as long as
    /// any of them still reports not live.
    /// </summary>
    IEnumerator DoRessurectionRoutine(LDMember targetUnit, SkillSource _skillFrom, _Datatable.SkillActionEvent _skillEventData, _Datatable.SkillEffect _skillEffectData, SkillArea _area)
    {
        List<LDMember> targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          targetUnit,
                          _area);

        var ints = _skillEventData.hitEventVFXIds.GetInts(',');
        GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.Hit, ints, targets);

        List<LDMember> deadTargets = new List<LDMember>();

        foreach( var target in targets )
        {
            // The target's own actor runs the revival, so the fade-in and heal use that target's
            // state.
            target.m_MemberActor.DoUnderRessurection(_skillFrom, _skillEventData, _skillEffectData, m_MemberData);
            deadTargets.Add(target);
        }
        
        bool isAllResurrection = false;

        while(isAllResurrection == false )
        {
            isAllResurrection = true;

            foreach( var target in deadTargets )
            {
                if( !target.isLive )
                {
                    isAllResurrection = false;
                    break;
                }
            }
            
             yield return null;
        }        
    }
    
    /// <summary>
    /// 스킬 이팩트 처리 [ 타입 ]
    /// </summary>
    public Coroutine DoHealAction(LDMember targetUnit, SkillSource _skillFrom,
                                  _Datatable.SkillActionEvent _skillEventData,
                                  _Datatable.SkillEffect _skillEffectData,
                                  SkillArea _area)
    {
        // Runs synchronously and returns null. Each live target first gets the duration effect and
        // then the heal, and dead targets in the area are skipped.
        List<LDMember> targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          targetUnit,
                          _area);

        var ints = _skillEventData.hitEventVFXIds.GetInts(',');
        GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.Hit, ints, targets);

        foreach( var target in targets )
        {
            if(target.isLive)
            {
                target.m_MemberActor.DoUnderDurationEffect(_skillFrom, _skillEventData, _skillEffectData, m_MemberData);
                // The heal is defaultValue, plus hpPer of the target's max HP, plus atkPer of the
                // caster's atk.
                target.m_MemberActor.DoUnderHeal(_skillEffectData.defaultValue, (float)_skillEffectData.hpPer, (float)_skillEffectData.atkPer, m_MemberData, DamageTextType.healnoraml);
            }
        }

        return null;
    }
    
    public Coroutine DoUnderHeal( int _BasePoint, float _hpPer, float _atkPer, LDMember _Caster, DamageTextType _textType )
    {
        // Heals this actor's member with the given caster as the source of atk. It returns null,
        // so there is nothing to wait on.
        setHeal(_Caster, m_MemberData, _BasePoint, _hpPer, _atkPer, _textType);
        return null;
    }
    
    /// <summary>
    /// 스킬 이팩트 처리 [ 타입 ]
    /// </summary>
    public Coroutine DoDamageAction(LDMember targetUnit, SkillSource _skillFrom,
                                    _Datatable.SkillActionEvent _skillEventData,
                                    _Datatable.SkillEffect _skillEffectData,
                                    SkillArea _area)
    {
        // Resolves the area's targets once, derives the hit's source, type and attribute, then
        // starts a DoUnderDamage coroutine on each target without waiting for any of them.
        List<LDMember> targets = BattleManager.inst.GetTargetList(
                          (SkillTarget)_skillFrom.SimulSkill.SkillData.target,
                          m_MemberData,
                          targetUnit,
                          _area);

        var ints = _skillEventData.hitEventVFXIds.GetInts(',');
        GetComponent<VFXPlay>().PlayVFX(VFXPlay.PlayTiming.Hit, ints, targets);

        // Only active skills count as Skill hits. Everything else here is Normal, and this path
        // never produces Duration.
        DamageSourceType DmgSourceType = DamageSourceType.Normal;
        if( _skillFrom.SimulSkill.SkillData.GetSkillType() == SkillType.active )
        {
            DmgSourceType = DamageSourceType.Skill;
        }

        // A skill with no attack type of its own uses the caster's type, and the attribute below
        // falls back the same way.
        AttackType _TypeId = (AttackType)_skillFrom.SimulSkill.SkillData.typeId;
        if( _TypeId == AttackType.none )
        {
            _TypeId = (AttackType)m_MemberData.CharacterInformation.attackTypeId;
        }

        Attr _Attribute = (Attr)_skillFrom.SimulSkill.SkillData.attrId;
        if( _Attribute == Attr.none )
        {
            _Attribute = (Attr)m_MemberData.CharacterInformation.attackAttributeId;
        }

        foreach( var target in targets )
        {
            //피격자
            target.m_MemberActor.DoUnderDurationEffect(_skillFrom, _skillEventData, _skillEffectData, m_MemberData);
            
            float valueValue = _skillEffectData.defaultValue;
            float valueAtkPer = (float)_skillEffectData.atkPer;
            float valuePen = (float)_skillEffectData.penetration + (float)m_MemberData.CharacterInformation.penetration;

            float valueDrain = 0;
            // Life drain is the effect's value plus the caster's own drain stat.
            valueDrain = (float)_skillEffectData.drain + (float)m_MemberData.CharacterInformation.drain;

            // Penetration is likewise the sum of effect and caster values. Passing true makes
            // setDamage clamp it to the configured battle range instead of 0 to 1.
            target.m_MemberActor.DoUnderDamage(_skillFrom, _skillEventData, _area, 
                _TypeId, _Attribute, _skillEffectData.defaultValue, (float)_skillEffectData.atkPer,
                (float)_skillEffectData.penetration + (float)m_MemberData.CharacterInformation.penetration,
                true, valueDrain , DmgSourceType, m_MemberData, (float)_skillEffectData.hit, (float)_skillEffectData.critRate, (float)_skillEffectData.critDmg);
        }

        return null;
    }

    public Coroutine DoUnderDamage(SkillSource _skillData, _Datatable.SkillActionEvent _skillEventData, SkillArea _area, 
                                   AttackType _attackType, Attr _attackAttribute, float _atkValue, float _atkPer, float _Penetration,
                                   bool _PenMaxApply, float _Drain, DamageSourceType _dmgSourceType, LDMember _attacker, float _effectHitRate = 0, float _effectCritRate = 0, float _effectCirtDmg = 0)
    {
        return StartCoroutine(DoUnderDamageRoutine(_skillData, _skillEventData, _area, _attackType, _attackAttribute, _atkValue, _atkPer, _Penetration, 
                                                   _PenMaxApply, _Drain, _dmgSourceType, _attacker, _effectHitRate, _effectCritRate, _effectCirtDmg));
    }
    
    /// <summary>
    /// Order of resolution: dodge roll, the victim's skill points, critical roll, immunity checks,
    /// damage, counterattack request, damage text, sounds, hit animation, and finally death.
    /// </summary>
    IEnumerator DoUnderDamageRoutine(SkillSource _skillData, _Datatable.SkillActionEvent _skillEventData, SkillArea _area,
                                     AttackType _attackType, Attr _attackAttribute, float _atkValue, float _atkPer, float _Penetration,
                                     bool _PenMaxApply, float _Drain, DamageSourceType _damagSourceType, LDMember _attacker, float _effectHitRate, float _effectCritRate, float _effectCirtDmg)
    {
        //회피
        if(Singleton<TutorialManager>.Instance.isClearTutorial == true)  //튜토리얼 클리어시
        {
            // Dodge applies only once the tutorial is cleared, and only to physical hits from
            // Normal or Skill sources.
            if( _attackType == AttackType.physical )
            {
                if( _damagSourceType == DamageSourceType.Normal || _damagSourceType == DamageSourceType.Skill )
                {
                    // For example, base 0.9 plus hit 0.05 plus effect 0 minus dodge 0.2 gives 0.75
                    // after clamping, and the attack misses when Random.value exceeds 0.75.
                    float hitrate = GameSetting.Inst.BattleHitRateBase + (float)_attacker.CharacterInformation.hit + _effectHitRate - (float)m_MemberData.CharacterInformation.dodge;
                    hitrate = Mathf.Clamp( hitrate, GameSetting.Inst.BattleHitRateMin, GameSetting.Inst.BattleHitRateMax );

                    if( UnityEngine.Random.value > hitrate )
                    {
                        if(OnDamageText != null)
                        {
                            OnDamageText( DamageTextType.miss, 0, 0);
                        }
                        else
                        {
                            Debug.LogError("DoUnderDamageRoutine Dodge. Error : OnDamageText is null");
                        }
                        // A miss ends the routine. No points, damage, counterattack or hit
                        // animation follow.
                        yield break;
                    }
                }
            }
        }
        //포인트
        if( _damagSourceType == DamageSourceType.Duration )
        {
            // The victim gains skill points for being hit, and the point type depends on the
            // source of the hit.
            m_MemberData.AddSkillPointByType(SkillPointType.dmgbyduration);
        }
        else if( _skillData != null )
        {
            switch((SkillType)_skillData.SimulSkill.SkillData.skillType)
            {
                case SkillType.basicattack:
                    m_MemberData.AddSkillPointByType(SkillPointType.dmgbydefault);
                break;
                case SkillType.active:
                    m_MemberData.AddSkillPointByType(SkillPointType.dmgbyactive);
                break;
            }
        }
        
        //맞는 모션
        string HitClipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.hit);

        // Critical chance is the attacker's critRate plus the effect's, minus the victim's
        // resistSpecial, then clamped. For example, 0.3 + 0.1 − 0.15 = 0.25.
        float rate = (float)(_attacker.CharacterInformation.critRate + _effectCritRate + (-m_MemberData.CharacterInformation.resistSpecial));
        rate = Mathf.Clamp(rate, GameSetting.Inst.BattleCriticalRateMin, GameSetting.Inst.BattleCriticalRateMax);
        float randVal = UnityEngine.Random.Range(0.0f, 1.0f);

        bool bCritical = randVal <= rate;

        int dmg = 0;
        DurationEffect immuneTypeEffect = null;
        DurationEffect immuneAttributeEffect = null;

        // An immunity matches when an active effect's BuffData names this exact attack type or
        // attribute.
        var immuneTypEffects = m_DurationEffectAgent.GetEffectsByBuffClass(BuffClass.immuneType);
        var immuneAttributeEffects = m_DurationEffectAgent.GetEffectsByBuffClass(BuffClass.immuneAttr);
        immuneTypeEffect = immuneTypEffects.Find(
       (DurationEffect inEffect) =>
       {
           return inEffect.BuffData.attackType == (int)_attackType;
       }
       );
        
        immuneAttributeEffect = immuneAttributeEffects.Find(
       (DurationEffect inEffect) =>
       {
           return inEffect.BuffData.attr == (int)_attackAttribute;
       }
       );

        int shieldDefensedValue = 0;
        
        // Damage is dealt only when neither immunity matches. When only an attribute immunity
        // matches, dmg stays 0, no immunity text is shown, and the later damage text reports 0.
        if( immuneTypeEffect == null && immuneAttributeEffect == null )
        {
            dmg = setDamage(_attacker, m_MemberData, _attackType, _area, _attackAttribute, _atkValue, _atkPer, _Penetration,
                _PenMaxApply, _Drain, bCritical, _damagSourceType, ref shieldDefensedValue, _effectCirtDmg);
        }
        else if( immuneTypeEffect != null )
        {
            AttackType immuneType = _attackType;
            // Each immune attack type has its own text. Any other type is only logged.
            if(immuneType == AttackType.magic)
            {
                OnDamageText(DamageTextType.immunemagic, 0 , 0);
            }
            else if(immuneType == AttackType.divine)
            {
                OnDamageText(DamageTextType.immunedivine, 0, 0);
            }
            else if(immuneType == AttackType.physical)
            {
                OnDamageText(DamageTextType.immunephysical, 0, 0);
            }
            else
            {
                Debug.LogError("immuneTypeEffect Text Erorr immuneType : " + immuneType);
            }
        }
        
        if( _skillData != null )
        {
            //평타일때 반격
            if( _skillData.SkillFromType == SkillSource.Type.NoramlAttack )
            {
                // Normal attacks ask the battle logic for a counterattack even when the hit was
                // blocked by an immunity.
                BattleLogic.mThis.OnNormalUnderAttack(this, _attacker.m_MemberActor);
            }
        }


        if(OnDamageText != null)
        {
            // Text priority is duration, then critical, then normal. A critical roll on a duration
            // tick still shows duration text.
            DamageTextType dmgDtextType = DamageTextType.dmgnormal;
            if( _damagSourceType == DamageSourceType.Duration )
            {
                dmgDtextType = DamageTextType.dmgduration;
            }
            else if( bCritical == true )
            {
                dmgDtextType = DamageTextType.critical;
            }

            OnDamageText( dmgDtextType, dmg, shieldDefensedValue);
        }
        else
        {
            Debug.LogError("OnDamageText == null" );
        }

        if( _skillEventData != null )
        {
            Sounds.Play( _skillEventData.hitSound );
        }
        // The victim's own skin hit sound plays in addition to the event's hit sound.
        Sounds.Play( m_MemberData.CharacterInformation.FindSkinData().hitSound );
        
		//맞는모션 후 idle로 돌아가야 한다.

        string stunAniClip = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.stun);

        // While the stun clip is showing, the hit clip is skipped, so the stun pose is kept and
        // nothing is waited.
        if( IsCurrentAni(stunAniClip) == false )
        {
            PlayAni(HitClipName, false, true);

            // Idle is queued only for a unit still alive, so a unit killed by this hit is not put
            // back to idle before it dies.
            if( m_MemberData.isLive == true )
            {
                string _idleClipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.idle);
                AddAni(_idleClipName, true);
            }
            yield return new WaitForSeconds( GetAniDuration(HitClipName) );
        }

        // Death is triggered after the hit animation, so the hit plays before the death sequence.
        if(m_MemberData.isLive == false)
        {
            DoDead();
        }

    }

    /// <summary>
    /// 승리 세레모니
    /// </summary>
    /// <returns></returns>
    public Coroutine DoVictory()
    {
        return StartCoroutine( DoVictoryRoutine() );
    }
    /// <summary>
    /// Sets the completion flag at the start and at the end, so callers can poll IsVictoryComplete.
    /// A clip of zero duration completes immediately without playing.
    /// </summary>
    IEnumerator DoVictoryRoutine()
    {
        IsVictoryComplete = false;
        
        string clipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.victory);
        float durationTime = GetAniDuration(clipName);
        if( durationTime > 0 )
        {
            PlayAni(clipName, false, true);
            AddAni( GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.idle), true );
            yield return new WaitForSeconds(durationTime);
        }

        IsVictoryComplete = true;
    }
    
    /// <summary>
    /// 죽음  명령
    /// </summary>
    public void DoDead()
    {
        // Runs only from Live, which makes repeated lethal hits harmless. It zeroes HP and action
        // power, drops all effects and notifies the battle logic. The visual fade is left to
        // DoDeadProcessing.
        if( m_LiveState == LiveState.Live ) {
            IsDeadComplete = false;

            m_MemberData.CurrentHp = 0;
            m_MemberData.currentActioningPower = 0;
            m_DurationEffectAgent.RemoveAll();
            StopCoroutine( "DoUnderRessurectionRoutine" );

            BattleLogic.mThis.OnDead(m_MemberData);

            m_LiveState = LiveState.Dead;
        }
    }

    public Coroutine DoDeadProcessing()
    {
        // Started by name so that DoUnderRessurectionRoutine can stop it with StopCoroutine by
        // that same name.
        return StartCoroutine( "DoDeadProcessingRoutine" );
    }

    IEnumerator DoDeadProcessingRoutine()
    {
        // Runs once per death: the unit must not be live and the sequence must not have started
        // yet.
        if(!m_MemberData.isLive && IsDeadStart == false) {
            IsDeadStart = true;
            if( Shadow != null )
            {
                Shadow.gameObject.SetActive(false);
            }
            Sounds.Play( m_MemberData.CharacterInformation.FindSkinData().deathSound );

            string clipName = GameExtendsMethod.FindAniClipName(m_MemberData, Strings.AniType.death);
            float DeadAniDurationTime = GetAniDuration(clipName);
            if( DeadAniDurationTime > 0)
            {
                PlayAni(clipName, false, true);
            }
            // Effects are cleared here only when an HP bar is assigned.
            if (HpBar != null)
            {
                m_DurationEffectAgent.RemoveAll();
            }

            if( OnDead != null )
            {
                OnDead();
            }
            
            // Cancels every tween on the object, such as a move still in progress. It then fades
            // alpha from 1 to 0 over one second, starting after the death clip, so a 1.2 s clip
            // fades from 1.2 s to 2.2 s.
            LeanTween.cancel(this.gameObject);
            LeanTween.value(this.gameObject, 1.0f, 0f, 1.0f).setOnUpdate(
                (x)=>{CurrnetSnapShot.SkelAni.skeleton.A = x;}
                    ).setDelay(DeadAniDurationTime).setOnComplete(() => {
                        IsDeadComplete = true;
                    });
                
            // Waits for the fade's completion callback, then SetDead fixes the final hidden state.
            while(IsDeadComplete == false)
            {
                yield return null;
            }

            SetDead(); //완전히 사라지기 시작
        }
    }
    
    public Coroutine DoUnderRessurection(SkillSource _skillFrom, _Datatable.SkillActionEvent _skillEventData, _Datatable.SkillEffect _skillEffectData, LDMember _Helper)
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        this.gameObject.SetActive(true);
        return StartCoroutine(DoUnderRessurectionRoutine(_skillFrom, _skillEventData, _skillEffectData, _Helper));
    }
    IEnumerator DoUnderRessurectionRoutine(SkillSource _skillFrom, _Datatable.SkillActionEvent _skillEventData, _Datatable.SkillEffect _skillEffectData, LDMember _Helper)
    {
        // A new agent component is added and the field points to it, so effects placed after
        // revival go to this new agent.
        m_DurationEffectAgent = this.gameObject.AddComponent<DurationEffectAgent>();

        // Stops a death fade still in progress so it cannot fight the fade-in below.
        StopCoroutine( "DoDeadProcessingRoutine" );

        if( OnRessurection != null )
        {
            OnRessurection();
        }

        LeanTween.cancel(this.gameObject);
        // Fades from the current alpha up to 1 over one second. Live state returns only when the
        // fade completes, and the loop below waits for that moment.
        LeanTween.value(this.gameObject, CurrnetSnapShot.SkelAni.skeleton.A, 1.0f, 1f).setOnUpdate(
            (x)=>{ CurrnetSnapShot.SkelAni.skeleton.A = x;}
                ).setOnComplete(() => {
                    m_LiveState = LiveState.Live;
                }); 
        PlayMotion(Strings.AniType.idle);
        // The revival text is shown at the start of the fade, before the unit counts as live.
        OnDamageText(DamageTextType.revival, 0 , 0);

        while(m_LiveState != LiveState.Live)
        {
            yield return null;
        }
        // The heal runs after SetLive. After DoDead zeroed HP, defaultValue 100 plus hpPer 0.2 of
        // a 1000 max HP gives a heal of 300.
        SetLive();

        setHeal(_Helper, m_MemberData, _skillEffectData.defaultValue, (float)_skillEffectData.hpPer, (float)_skillEffectData.atkPer, DamageTextType.healnoraml);
    }
    
    public void Pause()
    {
        // Only the tweens on this object and the skeleton's playback stop. Coroutine waits such as
        // WaitForSeconds keep counting.
        LeanTween.pause(this.gameObject);
        this.CurrnetSnapShot.SkelAni.timeScale = 0.0f;
    }
    public void Resume()
    {
        LeanTween.resume(this.gameObject);
        // Restores a time scale of exactly 1, whatever it was before Pause.
        this.CurrnetSnapShot.SkelAni.timeScale = 1.0f;
    }
    public Coroutine DoSkillEffectAction(LDMember _Target, SkillSource _SkillSource)
    {
        return StartCoroutine(DoSkillEffectActionRoutine(_Target, _SkillSource));
    }
    public IEnumerator DoSkillEffectActionRoutine(LDMember _Target, SkillSource _SkillSource)
    {
        // Each hit advances the counter, and the count minus one selects the action event. With
        // ids "5,6" the first hit uses 5 and the second uses 6. A third hit only logs warnings.
        _SkillSource.AttackNumber++;

        List<int> actionEventIds = _SkillSource.SimulSkill.SkillData.actionEventIds.GetInts(',');

        if(actionEventIds != null && actionEventIds.Count > _SkillSource.AttackNumber-1 )
        {
            int skillEventID = actionEventIds[_SkillSource.AttackNumber-1];
            _Datatable.SkillActionEvent skillEventData = Datatable.Inst.dtSkillActionEvent[skillEventID];

            // The skill's move field doubles as its range here. Melee, and ranged without a
            // projectile, apply the effect at once. Any other value is only logged.
            SkillRange _skillRange = (SkillRange)_SkillSource.SimulSkill.SkillData.move;
            switch(_skillRange)
            {
                case SkillRange.melee:
                    yield return DoEffectAction(_Target, _SkillSource, skillEventData, (SkillArea)skillEventData.skillArea);
                    break;
                case SkillRange.range:
                    if( string.IsNullOrEmpty(skillEventData.projectile) ) {
                        yield return DoEffectAction(_Target, _SkillSource, skillEventData, (SkillArea)skillEventData.skillArea);
                    }
                    else
                    {
                        //발사체 스킬
                        List<LDMember> targets = new List<LDMember>(){_Target};

                        // A targetPosType of 4 fires one projectile at each target in the area.
                        // Otherwise a single projectile goes to the primary target.
                        if( _SkillSource.SimulSkill.SkillData.targetPosType == 4 ) //all
                        {
                            targets = BattleManager.inst.GetTargetList(
                                        (SkillTarget)_SkillSource.SimulSkill.SkillData.target, 
                                        m_MemberData, _Target, (SkillArea)skillEventData.skillArea);
                        }

                        Sounds.Play( skillEventData.shootSound );

                        foreach( var target in targets )
                        {
                            var projectile = Singleton<ObjectFactory>.Instance.CreateProjectile( skillEventData.projectile );
                            var rootNode = CurrnetSnapShot.FindNode(Strings.Bone.ProjectileBone);
                            // Projectiles start at the skeleton's projectile bone and take the
                            // owner, target, skill and event as data for their own hit.
                            rootNode.AddChild(projectile);
                            projectile.transform.localScale = new Vector3((float)skillEventData.projectileScale, (float)skillEventData.projectileScale, 1);
                            projectile.Owner = m_MemberData;
                            projectile.Target = target;
                            projectile.SkillData = _SkillSource;
                            projectile.SkillEventData =skillEventData;

                            // Only the projectile aimed at the primary target gets the collision
                            // callback, so the area effect resolves once from that target. The
                            // others are visual only.
                            if( target == _Target )
                            {
                                projectile.Shoot((float)skillEventData.moveTime, (float)skillEventData.shootDelay, ProjectileCollisionTarget, Projectile.TweenType.Linear);
                            }
                            else
                            {
                                projectile.Shoot((float)skillEventData.moveTime, (float)skillEventData.shootDelay, null, Projectile.TweenType.Linear);
                            }
                        }
                    }
                    break;
                default:
                    Debug.LogError("DoSkillEffectAction() Error...SkillRate type : " + _skillRange );
                    break;
            }
        }
        else
        {
            Debug.LogWarning(" DoSkillEffectAction fail : " + m_MemberData.CharacterInformation.UnitName + 
                " ,SkillFromType : " + _SkillSource.SkillFromType + " ,SkillID : " + _SkillSource.SimulSkill.skillId, null);

            if( actionEventIds == null || actionEventIds.Count <= 0 )
            {
                Debug.LogWarning(" ----- actionEventIds is Empty ");
            }
            else
            {
                Debug.LogWarning("AttackNumber : " + _SkillSource.AttackNumber + ", list Count :  " + actionEventIds.Count);
            }
        }
    }

    /// <summary>
    /// Left empty. Hits are driven by the timers from CheckHitEvent, not by Spine event callbacks.
    /// </summary>
    public override void OnAniEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
    }

    public delegate void DelegateINT( int _value );
    public delegate void DelegateBuffClass(BuffClass _buffClass);

    void ProjectileCollisionTarget( LDMember _owner, LDMember _target, SkillSource _skill, _Datatable.SkillActionEvent _skillEventData, SkillArea _area )
    {
        // Resolves on the owner's actor, so the effect uses the owner's stats and area even though
        // the projectile detected the hit.
        _owner.m_MemberActor.DoEffectAction( _target, _skill, _skillEventData, _area );
    }

	/// <summary>
	/// 회복
	/// </summary>
	/// <returns>회복 Hp</returns>
	/// <param name="_actionUnit">시전 유닛</param>
	/// <param name="_targetUnit">회복 유닛</param>
	public static int setHeal( LDMember _actionUnit, LDMember _targetUnit, int _BasePoint, float _hpPer, float _atkPer, DamageTextType _type )
	{
        // The sum is truncated after the percentage parts are added. For example, base 50 +
        // (int)(2000 × 0.1 + 0.5 × 300) gives 400.
        int healPoint = _BasePoint + (int)(_targetUnit.MaxHp * _hpPer + (_atkPer * _actionUnit.CharacterInformation.atk));

		_targetUnit.CurrentHp += healPoint;


        // When every input is zero and the result is not positive, the heal text is skipped.
        // CurrentHp has still been updated on the line above.
        if(_BasePoint == 0 && _atkPer == 0 && _hpPer == 0 && healPoint <= 0)
        {
             // 안해 걍 패스해
        }
        else if( _targetUnit.m_MemberActor != null && _targetUnit.m_MemberActor.OnHeal != null)
		{
            _targetUnit.m_MemberActor.OnHeal(_type, healPoint, 0);
		}
        return healPoint;
	}

	/// <summary>
	/// 데미지
	/// </summary>
	/// <returns>발생 Hp</returns>
	/// <param name="_attackUnit">공격 유닛</param>
	/// <param name="_targetUnit">피격 유닛</param>
	/// <param name="bCritical">치명타 여부</param>
    public static int setDamage(LDMember _attackUnit, LDMember _targetUnit, AttackType _attackType, SkillArea _area,
                                Attr _attackAttribute, float _atkValue, float _atkPer, float _Penetration, bool _PenMaxApply, float _Drain,
                                bool bCritical, DamageSourceType _DmgSourceType, ref int shieldDefensedValue, float _effectCritDmg = 0)
	{
        // Computes final damage from type and attribute modifiers, defense with penetration, magic
        // resistance and the critical multiplier. Shields absorb next, the result is clamped and
        // subtracted from HP, and life drain is applied last.
        AttackType _defenceType = (AttackType)_targetUnit.CharacterInformation.defenceTypeId;
        Attr _DefenceAttribute = (Attr)_targetUnit.CharacterInformation.defenceAttributeId;

        float DmgModType = Datatable.Inst.GetDmgModType((int)_attackType, (int)_defenceType);
        float DmgModAttribute = Datatable.Inst.GetDmgModAttribute((int)_attackAttribute, (int)_DefenceAttribute);
        // Operator precedence means the burst multiplier scales only the atkPer × atk part. For
        // example, 10 + 1.5 × 200 × 2 = 610.
        double DmgAtk = _atkValue + (_atkPer * _attackUnit.CharacterInformation.atk) * (MonoSingle<PvpTimer>.mThis.isBurstMode ? GameSetting.Inst.PVPBattleBurstModeRate : 1.0f);

        if(_PenMaxApply == true)
        {
            _Penetration = Mathf.Clamp( _Penetration, GameSetting.Inst.BattlePenetrationMin, GameSetting.Inst.BattlePenetrationMax );
        }
        else
        {
            _Penetration = Mathf.Clamp( _Penetration, 0, 1 );
        }

        // Defense reduction is d / (K + d), with d = def × (1 − penetration). For example, def 300
        // at penetration 0.2 gives 240, and with K 1000 the reduction is 240 / 1240 ≈ 0.19.
        double DefRate = _targetUnit.CharacterInformation.def*(1-_Penetration)/(GameSetting.Inst.BattleDefFactor + _targetUnit.CharacterInformation.def*(1-_Penetration) );
        
        float baseDmgRateValue = 0;
        float baseDmgResult = 0;

        float DmgMRRate = 0;
        // Only magic reads the target's mr. Other types start at 0, but the clamp still raises
        // them to BattleMRMin if that is above zero.
        if( _attackType == AttackType.magic )
        {
            DmgMRRate = (float)_targetUnit.CharacterInformation.mr;
        }

        DmgMRRate = Mathf.Clamp( DmgMRRate, GameSetting.Inst.BattleMRMin, GameSetting.Inst.BattleMRMax);

        if( bCritical == true && _DmgSourceType != DamageSourceType.Duration )
        {
            // Resistance shrinks only the part of critical damage above 1.2. For example, critDmg
            // 1.8 with resistDmg 0.5 gives 0.6 × 0.5 + 1.2 = 1.5.
            baseDmgRateValue = DmgModType * DmgModAttribute * 
                            (
                                ( ( (float)_attackUnit.CharacterInformation.critDmg+ _effectCritDmg - 1.2f) * 
                                      (1-(float)_targetUnit.CharacterInformation.resistDmg) + 
                                      1.2f 
                                ) * 
                                (1-DmgMRRate)
                            );
        }
        else
        {
            baseDmgRateValue = DmgModType * DmgModAttribute * (1-DmgMRRate);
        }

        //data.main const값
        baseDmgRateValue = Mathf.Clamp(baseDmgRateValue, GameSetting.Inst.BattleDamageRateMin, GameSetting.Inst.BattleDamageRateMax);
        // Endurance is subtracted flat before the multipliers. For example, (610 − 50) × 1.5 × (1
        // − 0.19) ≈ 680.
        baseDmgResult = (float)(DmgAtk -(float)_targetUnit.CharacterInformation.endurance) * baseDmgRateValue * (1-(float)DefRate);
        // With the lower bound at 1, any value below 1, including negative results, becomes 1.
        baseDmgResult = Mathf.Clamp(baseDmgResult, 1, baseDmgResult);
        
        int dmgValue = (int)baseDmgResult;

        // Shields are spent in list order, and a drained shield is removed.
        var shieldEffects = _targetUnit.m_MemberActor.DurationEffectAgent.GetEffectsByBuffClass(BuffClass.shield);
        
        if(shieldEffects != null && shieldEffects.Count > 0)
        {
            foreach(var effect in shieldEffects)
            {
                // For example, shields of 50 and 100 against 120 damage: the first absorbs 50 and
                // is removed, then the second absorbs 70 and keeps 30. That reports 120 defended
                // and 0 damage.
                if(effect.Param0 > dmgValue)
                {
                    shieldDefensedValue += dmgValue;
                    effect.Param0 -= dmgValue;
                    dmgValue = 0;
                }
                else if(effect.Param0 < dmgValue)
                {
                    shieldDefensedValue += effect.Param0;
                    dmgValue -= effect.Param0;
                    effect.Param0 = 0;
                    _targetUnit.m_MemberActor.DurationEffectAgent.RemoveEffect(effect);
                }
                else
                {
                    shieldDefensedValue += dmgValue;
                    effect.Param0 = 0;
                    dmgValue = 0;
                    _targetUnit.m_MemberActor.DurationEffectAgent.RemoveEffect(effect);
                }
                if(dmgValue <= 0)
                {
                    break;
                }
            }
        }

		// The final clamp runs after the shields, so a fully absorbed hit becomes BattleDamageMin
		// if that setting is above 0.
		dmgValue = (int)Mathf.Clamp(dmgValue, GameSetting.Inst.BattleDamageMin, GameSetting.Inst.BattleDamageMax);

        //강제 Kill 됐을시 현재 Hp값이 아니라 받은 대미지 값에 흡혈량이 결정됨...
        int currentHp = _targetUnit.CurrentHp;
		//Hp 뺌                        
		_targetUnit.CurrentHp -= dmgValue;

		//흡혈
		if( _Drain != 0 )
		{
			// The drain rate is clamped before use. Only a non-zero drain reaches this block.
			_Drain = Mathf.Clamp( _Drain, GameSetting.Inst.BattleDrainMin, GameSetting.Inst.BattleDrainMax );
            // Drain counts only the HP actually removed. For example, 500 damage on a target with
            // 120 HP at drain 0.3 gives 36.
            float drainValue = Mathf.Min(dmgValue, currentHp) * _Drain;

			// Wider areas use their own multipliers, and an area not listed keeps the value
			// unchanged.
			switch( _area )
			{
				case SkillArea.none:
				case SkillArea.alone:
					drainValue *= GameSetting.Inst.BattleDrainAreaAlone;
					break;
				case SkillArea.all:
					drainValue *= GameSetting.Inst.BattleDrainAreaAll;
					break;
				case SkillArea.cross:
					drainValue *= GameSetting.Inst.BattleDrainAreaCross;
					break;
				case SkillArea.line:
					drainValue *= GameSetting.Inst.BattleDrainAreaLine;
					break;
				case SkillArea.row:
					drainValue *= GameSetting.Inst.BattleDrainAreaRow;
					break;
				case SkillArea.xcross:
					drainValue *= GameSetting.Inst.BattleDrainAreaXCross;
					break;
			}

			// The drain is bounded by fractions of the attacker's max HP. For example, at 1000 max
			// HP with bounds of 0.01 and 0.1, it is limited to 10 to 100.
			drainValue = Mathf.Clamp( drainValue, _attackUnit.MaxHp*GameSetting.Inst.BattleDrainPerHPMin, _attackUnit.MaxHp*GameSetting.Inst.BattleDrainPerHPMax );

            if(_attackUnit.isLive == true)
            {
			    // Passed as a base-only heal, so the target's atk, which would be read as the
			    // source, does not matter, and the drain text type is used.
			    setHeal(_targetUnit, _attackUnit, (int)drainValue, 0.0f, 0.0f, DamageTextType.healdrain);
            }
		}

		// Returns the HP damage after shields and clamping. Shield-absorbed amounts are reported
		// through shieldDefensedValue.
		return dmgValue;
	}

    public bool IsContainBuffClass( BuffClass _buffClass )
    {
        // Asks this actor's current agent. After a revival that is the newly added component.
        return this.m_DurationEffectAgent.IsContainBuffClass( _buffClass );
    }

    public Coroutine DirectionHide( float _time )
    {
        return StartCoroutine(DirectionHideRoutine(_time));
    }

    IEnumerator DirectionHideRoutine( float _time )
    {
        if(m_HpBarTransform != null) {
            // The fade runs as a tween on this gameObject, and the routine returns after one frame
            // without waiting for it.
            LeanTween.value( this.gameObject, 1.0f, 0f, _time ).setOnUpdate(
            (x)=>{ m_HpBarTransform.GetOrAddComponent<CanvasGroup>().alpha = x; });
        }
        
        yield return null;
    }

    public Coroutine DirectionShow( float _time )
    {
        return StartCoroutine(DirectionShowRoutine(_time));
    }

    IEnumerator DirectionShowRoutine( float _time )
    {
        // Yields a single frame and does nothing else.
        yield return null;
    }

    public Coroutine PlaceChangeMoveTo( Vector3 pos, float _time )
    {
        // An inactive object cannot run coroutines, so it is placed directly and null is returned.
        // Either way the new place becomes the return point.
        if(this.gameObject.activeSelf)
        {
            return StartCoroutine(PlaceChangeMoveToRoutine(pos, _time));
        }
        else
        {
            this.transform.position = pos;
            m_SaveOriginPos = pos;
        }
        return null;
    }

    IEnumerator PlaceChangeMoveToRoutine( Vector3 pos, float _time )
    {
        // The origin is updated before the tween, so a later MoveBack heads for the new place even
        // if this move is interrupted.
        m_SaveOriginPos = pos;
        LeanTween.move( this.gameObject, pos, _time );
        
        while(LeanTween.isTweening(this.gameObject))
        {
            yield return null;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // The HP bar is a separate object, so it is destroyed together with this actor.
        if( m_HpBar != null )
            Destroy(m_HpBar.gameObject);
    }

    public void OnActiveBuffClass( BuffClass _buffClass )
    {
        // Stun activation switches to the looping stun clip. Deactivation returns the unit to
        // idle, and other buff classes change nothing.
        if( _buffClass == BuffClass.stun )
        {
            this.PlayStun();
        }
    }

    public void OnDeActiveBuffClass( BuffClass _buffClass )
    {
        if( _buffClass == BuffClass.stun )
        {
            this.PlayIdle();
        }
    }

}
