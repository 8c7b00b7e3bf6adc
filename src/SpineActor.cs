using UnityEngine;

/// <summary>
/// A character shown by a Spine skeleton. The skeleton lives on a SpineData (the snapshot),
/// given through SetSnapShot or found among the children; animation calls go to it.
/// </summary>
public class SpineActor : GObject, ISpineBaseObject
{
    SpineData m_SnapShot;
    Direction m_LookDirection = Direction.Right;
    string m_SaveLayerName;

    /// <summary>
    /// While on, z follows y each frame, so lower actors draw in front (as the board's tiles do).
    /// </summary>
    public bool zPositionUpdate = true;

    public SpineData CurrnetSnapShot
    {
        get
        {
            if (m_SnapShot == null)
            {
                m_SnapShot = GetComponentInChildren<SpineData>(true);
            }
            return m_SnapShot;
        }
        set { m_SnapShot = value; }
    }

    public GameObject Shadow { get { return CurrnetSnapShot.Shadow; } }

    /// <summary>
    /// The art faces right; Left and Up (both toward the screen's left) mirror the skeleton.
    /// </summary>
    public Direction LookDirection
    {
        get { return m_LookDirection; }
        set
        {
            m_LookDirection = value;
            Transform snap = CurrnetSnapShot.transform;
            Vector3 scale = snap.localScale;
            scale.x = Mathf.Abs(scale.x) * (value == Direction.Left || value == Direction.Up ? -1f : 1f);
            snap.localScale = scale;
        }
    }

    protected virtual void Start()
    {
    }

    void LateUpdate()
    {
        if (zPositionUpdate)
        {
            Vector3 pos = transform.position;
            pos.z = pos.y;
            transform.position = pos;
        }
    }

    public virtual void OnDestroy()
    {
    }

    public void SetSnapShot(SpineData _snapShot)
    {
        m_SnapShot = _snapShot;
        transform.AddChild(_snapShot.transform);
    }

    public Transform FindNode(string _name)
    {
        return CurrnetSnapShot.FindNode(_name);
    }

    /// <summary>
    /// isIdle loops the clip; isBlend false keeps a clip that is already playing.
    /// </summary>
    public bool PlayAni(string _name, bool isIdle = true, bool isBlend = true)
    {
        return CurrnetSnapShot.PlayAni(_name, isIdle, isBlend);
    }

    public bool AddAni(string _name, bool bLoop, float delay = 0f)
    {
        return CurrnetSnapShot.AddAni(_name, bLoop, delay);
    }

    public bool PlayAni(SpineData _data, string _name, bool bLoop = true, bool _reset = true)
    {
        return _data.PlayAni(_name, bLoop, _reset);
    }

    public bool AddAni(SpineData _data, string _name, bool bLoop, float delay = 0f)
    {
        return _data.AddAni(_name, bLoop, delay);
    }

    public float GetAniDuration(string _name)
    {
        return CurrnetSnapShot.GetAniDurationTime(_name);
    }

    public bool IsCurrentAni(string _name)
    {
        return CurrnetSnapShot.IsPlayAni(_name);
    }

    public virtual void OnAniComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
    }

    public virtual void OnAniEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
    }

    /// <summary>
    /// Moves the actor onto the "DirectionObject" layer for a cut-scene; the first layer is kept
    /// for RestoreDirectionLayerInfo.
    /// </summary>
    public void SetDirectionLayerInfo()
    {
        if (m_SaveLayerName == null)
        {
            m_SaveLayerName = LayerMask.LayerToName(gameObject.layer);
        }
        gameObject.SetLayerAll("DirectionObject");
    }

    public void RestoreDirectionLayerInfo()
    {
        gameObject.SetLayerAll(m_SaveLayerName);
    }
}
