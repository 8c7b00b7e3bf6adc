/*
 * Plays skill visual effects for one actor and records the non-camera ones by the battle moment
 * they were played at, so one moment's effects can be cleared together. The list form of PlayVFX
 * looks up each id in the SkillVFX table and routes the effect by target mode: on this actor, on
 * each target through that target's own VFXPlay, or as one effect at the targets' centre. Camera
 * effects instead get a direction list and a focus. The single form creates the effect, records it
 * under its timing unless it is a camera effect, and hooks its destruction to OnDestroyVFX.
 */
using static _Datatable;
using System.Collections.Generic;
using UnityEngine;

public class VFXPlay : MonoBehaviour
{
    /// <summary>
    /// 재생된 이팩트의 정보.
    /// </summary>
    private Dictionary<PlayTiming, List<VFX>> m_VfxList = new Dictionary<PlayTiming, List<VFX>>();

    public enum PlayTiming
    {
        None,
        MoveStart,  // 이동 시작시.
        Cast,       // 캐스팅.
        Action,     // 발동.
        Hit,        // 타격.
        MoveBack,   // 돌아오기.
        DurationBuffStart,  // 발동 시간용 버프 시작.
        DurationBuff,       // 발동 시간용 버프.
    }

    public List<VFX> PlayVFXSelf(PlayTiming _status, List<int> _vfxIDs)
    {
        var timing = _status;
        var vids = _vfxIDs;
        
        var target = new List<LDMember>();
        // The actor's own member data becomes the only target, so other and target modes aim at
        // this actor too.
        target.Add(GetComponent<CombatActor>().m_MemberData);

        return PlayVFX(timing, vids, target);
    }

    public List<VFX> PlayVFX(PlayTiming _status, List<int> _vfxIDs, List<LDMember> targets)
    {
        List<VFX> _vfx = new List<VFX>();

        foreach (var vid in _vfxIDs)
        {
            VFX vfx = null;

            SkillVFX vfxData = null;
            // Ids missing from the SkillVFX table are skipped without an error.
            if (Datatable.Inst.dtSkillVFX.TryGetValue(vid, out vfxData))
            {
                if (vfxData.vfxType != (int)SkillVFXType.camera)
                {
                    if (vfxData.target == (int)TargetSelectMode.self)
                    {
                        vfx = PlayVFX(_status, vfxData, GetComponent<SpineActor>());
                        if (vfx != null)
                        {
                            _vfx.Add(vfx);
                        }
                    }

                    else if (vfxData.target == (int)TargetSelectMode.other)
                    {
                        if (targets != null)
                        {
                            foreach (var member in targets)
                            {
                                // Played through the target's own VFXPlay, so the effect is
                                // attached to and recorded by that target rather than this actor.
                                vfx = member.m_MemberActor.GetComponent<VFXPlay>().PlayVFX(_status, vfxData, member.m_MemberActor);
                                if (vfx != null)
                                {
                                    _vfx.Add(vfx);
                                }
                            }
                        }
                    }

                    else if (vfxData.target == (int)TargetSelectMode.target
                        && targets.Count > 0)
                    {
                        vfx = PlayVFX(_status, vfxData, GetComponent<SpineActor>());
                        // A target-mode effect is created here, detached from any actor, and then
                        // placed at the point GameUtil.ComputeCenterPos derives from all target
                        // positions.
                        vfx.AttachActor = null;

                        List<Vector2> pos = new List<Vector2>();
                        foreach (var member in targets)
                        {
                            Vector2 v = member.m_MemberActor.m_Trans.position;
                            pos.Add(v);
                        }

                        vfx.SetEffectPosition(GameUtil.ComputeCenterPos(pos));

                        if (vfx != null)
                        {
                            _vfx.Add(vfx);
                        }
                    }
                }
                else
                {
                    // Camera effects are never added to the returned list. The attacker comes
                    // first in the direction list, followed by each target in other mode.
                    var cameraPosActors = new List<SpineActor>();
                    var attacker = GetComponent<SpineActor>();
                    cameraPosActors.Add(attacker);

                    if (vfxData.target == (int)TargetSelectMode.other
                        && targets != null)
                    {
                        foreach (var member in targets)
                        {
                            cameraPosActors.Add(member.m_MemberActor);
                        }
                    }

                    vfx = PlayVFX(_status, vfxData, GetComponent<SpineActor>());
                    vfx.SetDirectionTargetList(cameraPosActors);
                    // focusTarget 1 follows the attacker and 2 the targets; any other value sets
                    // no focus here.
                    if (vfx.CameraVFXData.focusTarget == 1)
                    {
                        // attacker
                        vfx.FocusTarget = attacker;
                    }
                    else if (vfx.CameraVFXData.focusTarget == 2
                        && targets.Count > 0)
                    {
                        // target
                        if (targets.Count > 1)
                        {
                            // With several targets, each position is raised by the distance from
                            // the actor's transform to its center node, or by zero when that node
                            // is missing, before the shared centre is computed.
                            List<Vector2> pos = new List<Vector2>();
                            foreach (var member in targets)
                            {
                                Vector2 v = member.m_MemberActor.m_Trans.position;
                                var center = member.m_MemberActor.FindNode("center");

                                var offset = 0f;

                                if(center != null)
                                {
                                    offset = Vector2.Distance(v, center.position);
                                }
                                v.y = v.y + offset;

                                pos.Add(v);
                            }

                            vfx.SetCenterPos(GameUtil.ComputeCenterPos(pos));
                        }
                        else
                        {
                            vfx.FocusTarget = targets[0].m_MemberActor;
                        }
                    }
                }
            }
        }

        return _vfx;
    }

    /// <summary>
    /// 비주얼 이팩트를 출력하고 어떤 상황에서 출력했는지 저장한다.
    /// </summary>
    public VFX PlayVFX(PlayTiming _status, SkillVFX _vfxData, SpineActor _maker)
    {
        // Every created effect gets the OnDestroyVFX hook, but only non-camera ones enter
        // m_VfxList.
        var vfx = Singleton<ObjectFactory>.Instance.CreateVFX(_vfxData);
        vfx.Maker = _maker;
        // AttachActor is this component's own actor even when _maker is another one; the list form
        // clears it for target mode.
        vfx.AttachActor = GetComponent<SpineActor>();
        vfx.MakeStatus = _status;
        vfx.AddEventOnDestroy(OnDestroyVFX);

        if (_vfxData.vfxType != (int)SkillVFXType.camera)
        {
            AddVFX(_status, vfx);
        }

        return vfx;
    }

    /// <summary>
    /// VFX 이팩트를 추가한다.
    /// </summary>
    private void AddVFX(PlayTiming _status, VFX _vfx)
    {
        if (!m_VfxList.ContainsKey(_status))
        {
            m_VfxList.Add(_status, new List<VFX>());
        }

        m_VfxList[_status].Add(_vfx);
    }

    /// <summary>
    /// VFX 이팩트를 제거한다.
    /// </summary>
    public void RemoveVFX(VFX _vfx)
    {
        // Only effects whose timing key exists are destroyed and removed; any other effect is left
        // untouched.
        if (m_VfxList.ContainsKey(_vfx.MakeStatus))
        {
            ObjectFactory.SafeDestroy(_vfx.gameObject);
            m_VfxList[_vfx.MakeStatus].Remove(_vfx);
        }
    }

    public void RemoveVFX(PlayTiming _timing)
    {
        if (m_VfxList.ContainsKey(_timing))
        {
            // SafeDestroy only queues the destroy, so OnDestroyVFX runs after this loop and the
            // Clear below, and finds nothing left to remove.
            foreach (var vfx in m_VfxList[_timing])
            {
                ObjectFactory.SafeDestroy(vfx.gameObject);
            }
            m_VfxList[_timing].Clear();
        }
    }

    /// <summary>
    /// Hooked onto each created effect, so an effect destroyed from anywhere is dropped from its
    /// timing list.
    /// </summary>
    private void OnDestroyVFX(VFX _vfx)
    {
        RemoveVFX(_vfx);
    }
}
