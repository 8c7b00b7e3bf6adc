/*
 * Flies a projectile to a target unit with LeanTween, reports the hit through a callback, then
 * destroys itself. Owner, Target, SkillData and SkillEventData must be set before Shoot, because
 * the delayed callback reads those fields when it runs. Pause and Resume stop and restart the
 * tweens and delayed calls started on this object.
 */
using static _Datatable;
using UnityEngine;

public class Projectile : ManageObject<Projectile>, IPauseable
{
    public DelegateOnTargetCollision OnTargetCollision;

    private LDMember m_Owner;

    private LDMember m_Target;

    private SkillSource m_SkillData;

    private SkillActionEvent m_SkillEventData;

    #region Set, Get

    public LDMember Owner
    {
        get { return m_Owner; }
        set { m_Owner = value; }
    }

    public LDMember Target
    {
        set { m_Target = value; }
    }

    public SkillSource SkillData
    {
        set { m_SkillData = value; }
    }

    public SkillActionEvent SkillEventData
    {
        set { m_SkillEventData = value; }
    }

    #endregion


    /// <summary>
    /// The all and line position types use CombatActor's position for that type. Every other type
    /// aims at the target actor's projectile bone node, so the target actor needs that node.
    /// </summary>
    public Vector3 GetTargetPos(LDMember _target, Skill _SkillData)
    {
        var type = _SkillData.targetPosType.GetEnum<TargetPosType>();
        if (type == TargetPosType.all ||
            type == TargetPosType.line)
        {
            return CombatActor.GetTargetPosTypePosition(_target, type);
        }

        var target = _target.m_MemberActor.FindNode(Strings.Bone.ProjectileTargetBone);
        return target.position;
    }

    public void Shoot(float _flyTime, float _shootDelay, DelegateOnTargetCollision _colCallback, TweenType _type)
    {
        LeanTween.delayedCall(gameObject, _shootDelay, () =>
        {
            // Unparenting at launch makes the projectile a root object, so its former parent's
            // movement no longer carries it.
            transform.SetParent(null);
            var target = GetTargetPos(m_Target, m_SkillData.SimulSkill.SkillData);

            // 타겟 방향으로 회전시킨다.
            Vector3 direction = (target - transform.position).normalized;
            // Eases the facing, with transform.right as the forward axis, toward the target
            // direction over half the flight time.
            LeanTween.value(gameObject, transform.right, direction, _flyTime * .5f).setOnUpdate((Vector3 val) => {
                transform.right = val;
            });

            transform.right = (target - transform.position).normalized;

            // TweenType values equal LeanTweenType values, so the cast picks the easing directly;
            // for example FireBall flies with easeInQuart.
            LeanTween.move(gameObject, target, _flyTime).setEase((LeanTweenType)_type).setOnComplete(() =>
            {
                // call colidelegate
                if (_colCallback != null)
                {
                    // The collision callback gets the skill event's area cast to SkillArea,
                    // together with the owner, target and skill data.
                    _colCallback.Invoke(m_Owner, m_Target, m_SkillData, m_SkillEventData,
                        (SkillArea)m_SkillEventData.skillArea);
                }

                // destroy
                if (m_SkillEventData.projectileDestroyDelay > 0d)
                {
                    var renders = gameObject.GetComponentsInChildren<Renderer>();
                    foreach (var rend in renders)
                    {
                        rend.enabled = false;
                    }

                    LeanTween.delayedCall(gameObject, (float)m_SkillEventData.projectileDestroyDelay,
                        () => ObjectFactory.SafeDestroy(gameObject));
                }
                else
                {
                    ObjectFactory.SafeDestroy(gameObject);
                }
            });
        });
    }

    public void Pause()
    {
        LeanTween.pause(gameObject);
    }

    public void Resume()
    {
        LeanTween.resume(gameObject);
    }

    public enum TweenType
    {
        Linear = LeanTweenType.linear,
        FireBall = LeanTweenType.easeInQuart
    }

    public delegate void DelegateOnTargetCollision(LDMember _owner, LDMember _target, SkillSource _skill,
        SkillActionEvent _skillEventData, SkillArea _area);
}
