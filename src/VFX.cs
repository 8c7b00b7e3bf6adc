/*
 * Plays one skill visual effect set up through chained setters, which must run before the first
 * frame because the Start coroutine reads the data. After an optional delay and a sound, the
 * effect type spawns a GameEffect either on an actor node or at a set position. The camera type
 * drives fade, blink, focus and shake on CameraDirectionManager and then destroys itself. An
 * effect-type VFX lives as long as its GameEffect: destroying either one destroys the other, and
 * the static list is shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static _Datatable;

public class VFX : EventCheckGameObject<VFX>
{
    private VFXPlay.PlayTiming m_makeStatus;
    private SpineActor m_Maker;             
    private SpineActor m_AttachActor;       
    private SpineActor m_FocusTarget;       
    private SkillVFX m_Data;                
    private CameraVFX m_CameraData;         
    private Vector2 m_CenterPos;            
    private List<SpineActor> m_DirectionTargetList;    
    private GameEffect m_GameEffect;                                        
    private Vector3 m_EffectPos = Vector3.zero;                                         

    /// <summary>
    /// Holds effects that are not kept under an actor. An effect is added when it is unattached or
    /// detached, and removed by OnDestroyGameEffect when it is destroyed.
    /// </summary>
    public static List<GameEffect> DontstickyEffect = new List<GameEffect>();

    public VFXPlay.PlayTiming MakeStatus { get { return m_makeStatus; } set { m_makeStatus = value; } }
    public SpineActor Maker { get { return m_Maker; } set { m_Maker = value; } }
    public SpineActor AttachActor { get { return m_AttachActor; } set { m_AttachActor = value; } }
    public SpineActor FocusTarget { get { return m_FocusTarget; } set { m_FocusTarget = value; } }
    public SkillVFX Data { get { return m_Data; } }
    public CameraVFX CameraVFXData { get { return m_CameraData; } }
    public SkillVFXType Type { get { return (SkillVFXType)m_Data.vfxType; } }

    public VFX SetCenterPos(Vector2 _centerPos)
    {
        m_CenterPos = _centerPos;
        return this;
    }
    public VFX SetVFXData(SkillVFX _data)
    {
        m_Data = _data;
        // Camera settings are looked up only for the camera type. A missing id leaves m_CameraData
        // at its default value.
        if (Type == SkillVFXType.camera)
            Datatable.Inst.dtCameraVFX.TryGetValue(m_Data.cameraVFXId, out m_CameraData);
        return this;
    }
    public VFX SetDirectionTargetList(List<SpineActor> _actors)
    {
        m_DirectionTargetList = _actors;
        return this;
    }

    public VFX SetEffectPosition(Vector3 _pos)
    {
        m_EffectPos = _pos;
        return this;
    }

    private IEnumerator Start()
    {
        // It waits only for a positive delay, so a zero or negative delay starts at once.
        if (m_Data.delay > 0f)
            yield return new WaitForSeconds((float)m_Data.delay);
        Sounds.Play(m_Data.vfxSound);

        if (m_Data.vfxType == (int)SkillVFXType.effect)
        {
            m_GameEffect = Singleton<ObjectFactory>.Instance.CreateEffect(m_Data.vfx);
            // This ties the effect's lifetime to this VFX; see OnDestroyGameEffect.
            m_GameEffect.AddEventOnDestroy(OnDestroyGameEffect);
            if (AttachActor != null)
            {
                // If the node isn't found, the effect isn't reparented, but the offset and
                // rotation are still added.
                var trans = AttachActor.FindNode(m_Data.spawnPoint);
                if (trans != null)
                {
                    trans.AddChild(m_GameEffect);
                    m_GameEffect.gameObject.SetLayerAll(trans.gameObject.layer);
                }
                m_GameEffect.transform.localPosition += m_Data.posOffect.GetVector();
                m_GameEffect.transform.eulerAngles += m_Data.rotation.GetVector();
                // A non-sticky effect is placed relative to the node and then detached with its
                // world pose kept, so it no longer follows the actor.
                if (!m_Data.sticky)
                {
                    m_GameEffect.transform.SetParent(null);
                    DontstickyEffect.Add(m_GameEffect);
                }
            }
            else
            {
                if (Singleton<CameraDirectionManager>.Instance.DirectionFading)
                    m_GameEffect.SetDirectionLayerInfo();

                DontstickyEffect.Add(m_GameEffect);
                m_GameEffect.transform.position = m_EffectPos;
                m_GameEffect.transform.localPosition += m_Data.posOffect.GetVector();
                m_GameEffect.transform.localEulerAngles += m_Data.rotation.GetVector();
            }
            // Scale is set from the data value, not added to the current scale.
            m_GameEffect.transform.localScale = Vector3.one * (float)m_Data.scale;

            if(AttachActor == null && Maker != null)
            {
                // Unattached effects whose maker faces Left or Up are turned 180 degrees about Y.
                // For example, a local Y rotation of 30 becomes 210.
                if (Maker.LookDirection == GObject.Direction.Left || Maker.LookDirection == GObject.Direction.Up)
                {
                    Vector3 angle = m_GameEffect.transform.localEulerAngles;
                    angle.y += 180;
                    m_GameEffect.transform.localEulerAngles = angle;
                }
            }
        }
        else if (m_Data.vfxType == (int)SkillVFXType.camera)
        {
            // The fade, blink, focus and shake steps are independent. Each runs only when its type
            // or count asks for it.
            var fadeType = (CameraBgType)m_CameraData.bgType;
            if (fadeType == CameraBgType.fadein)
                Singleton<CameraDirectionManager>.Instance.DirectionBG_FadeIn(m_CameraData.bgColor.GetColor(), (float)m_CameraData.bgFadeTime, m_DirectionTargetList);
            else if (fadeType == CameraBgType.fadeout)
                Singleton<CameraDirectionManager>.Instance.DirectionBG_FadeOut((float)m_CameraData.bgFadeTime);

            var blinkType = (CameraBlinkType)m_CameraData.blinkType;
            if (blinkType == CameraBlinkType.blink && m_CameraData.blinkCount > 0)
                Singleton<CameraDirectionManager>.Instance.BlinkFG(m_CameraData.blinkColor.GetColor(), (float)m_CameraData.blinkFadeInTime, 
                    (float)m_CameraData.blinkKeepTime, (float)m_CameraData.blinkFadeOutTime, m_CameraData.blinkCount, (float)m_CameraData.blinkGapTime);

            var focusType = (CameraFocusType)m_CameraData.focusType;            
            if (focusType == CameraFocusType.focus)
            {
                // Focus prefers the target actor and falls back to the centre position.
                if(FocusTarget != null)
                    Singleton<CameraDirectionManager>.Instance.Focus(FocusTarget, (float)m_CameraData.zoomRate, (float)m_CameraData.focusTime);
                else
                    Singleton<CameraDirectionManager>.Instance.Focus(m_CenterPos, (float)m_CameraData.zoomRate, (float)m_CameraData.focusTime);
            }                
            else if (focusType == CameraFocusType.unfocus)
                Singleton<CameraDirectionManager>.Instance.UnFocus((float)m_CameraData.focusTime);

            if (m_CameraData.numberOfShakes > 0)
                Singleton<CameraDirectionManager>.Instance.Shake(m_CameraData.numberOfShakes, m_CameraData.shakeAmount.GetVector(), Vector3.zero, 
                    (float)m_CameraData.shakeDistance, (float)m_CameraData.shakeSpeed, (float)m_CameraData.decayRate);

            // A camera VFX ends at once, while an effect VFX waits until its GameEffect is
            // destroyed.
            ObjectFactory.SafeDestroy(gameObject);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(m_GameEffect != null)
        {
            // The callback is removed first so that destroying the effect doesn't call back into
            // this object while it is being destroyed.
            m_GameEffect.RemoveEventOnDestroy(OnDestroyGameEffect);
            ObjectFactory.SafeDestroy(m_GameEffect.gameObject);
            m_GameEffect = null;
        }
    }

    private void OnDestroyGameEffect(GameEffect _effect)
    {
        // This drops the effect from the shared list and destroys this VFX along with it.
        DontstickyEffect.Remove(_effect);
        ObjectFactory.SafeDestroy(gameObject);
    }
}
