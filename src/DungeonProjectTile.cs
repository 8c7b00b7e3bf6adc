/*
 * Moves a projectile in a straight line from its owner's grid tile toward the neighbouring tile in
 * one direction, and damages the player when it gets close. Shoot sets the course and starts
 * flight; it relies on Awake having cached the transform. FixedUpdate then advances the projectile
 * each physics step. It destroys the projectile once it leaves the map, and near the player it
 * stops and runs HitRoutine, which applies damage before destroying it.
 */
using static GObject;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonProjectTile : MonoBehaviour
{
    private Direction m_Direction;
    private Vector2 m_moveDir;
    private float m_Speed;
    private Transform m_Trans;
    private PropProperty m_Owner;
    private string m_HitEffect;
    private bool m_Fly;

    /// <summary>
    /// Awake adds each instance and OnDestroy removes it, so IsExist and GetFristProjectile only
    /// see projectiles not yet destroyed.
    /// </summary>
    private static List<DungeonProjectTile> m_List = new List<DungeonProjectTile>();

    public static bool IsExist
    {
        get { return m_List.Count > 0; }
    }

    public static GameObject GetFristProjectile()
    {
        if (m_List.Count > 0)
        {
            return m_List[0].gameObject;
        }
        return null;
    }


    void Awake()
    {
        m_Trans = transform;
        m_List.Add(this);
    }

    public void Shoot(PropProperty _property, Direction _dir, float _speed, string _HitEffect)
    {
        m_Direction = _dir;
        m_Speed = _speed;
        m_Owner = _property;
        m_HitEffect = _HitEffect;

        int x = _property.x;
        int y = _property.y;
        switch (m_Direction)
        {
            case Direction.Down:
                y += 1;
                break;
            case Direction.Left:
                x -= 1;
                break;
            case Direction.Right:
                x += 1;
                break;
            case Direction.Up:
                y -= 1;
                break;
        }
        // The heading is the neighbour tile's position minus the owner's, e.g. Right gives tile
        // (x+1, y) minus (x, y).
        m_moveDir = DefaultPropObject.Get3DPositon(x, y) - DefaultPropObject.Get3DPositon(_property.x, _property.y);
        m_moveDir.Normalize();

        m_Trans.position = DefaultPropObject.Get3DPositon(_property.x, _property.y);
        // z copies y, the same mapping FixedUpdate applies after every move.
        m_Trans.position = new Vector3(m_Trans.position.x, m_Trans.position.y, m_Trans.position.y);
        m_Fly = true;
    }

    void OnDestroy()
    {
        m_List.Remove(this);
    }

    void FixedUpdate()
    {
        if (m_Fly)
        {
            Vector2 pos = m_Trans.position;
            pos += m_moveDir * m_Speed * Time.fixedDeltaTime;
            m_Trans.position = new Vector3(pos.x, pos.y, pos.y);
            // Leaving the map destroys the projectile with no damage; inside it, a hit needs the
            // player within 32 units.
            if (BoardLogic.mThis.IsContainsMap(m_Trans.position))
            {
                if (Vector3.Distance(BoardLogic.mThis.playerObject.transform.position, m_Trans.position) <= 32f)
                {
                    // Clearing m_Fly first stops later steps from moving the projectile or
                    // starting HitRoutine again.
                    m_Fly = false;
                    StartCoroutine(HitRoutine());
                }
            }
            else
            {
                ObjectFactory.SafeDestroy(gameObject);
            }
        }
    }

    IEnumerator HitRoutine()
    {
        //隐藏子对象的renderer
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer rend in renderers)
        {
            rend.enabled = false;
        }
        GameObject HitEffect = null;
        if (!string.IsNullOrEmpty(m_HitEffect))
        {
            HitEffect = ObjectFactory.Instance.CreateGameObject(m_HitEffect);
            HitEffect.transform.position = m_Trans.position;
        }
        // The damage amount is the owner's Value1; the extra half-second wait follows only when a
        // hit effect was spawned.
        yield return BoardLogic.mThis.DoDungeonDamage(m_Owner.Value1);
        if (HitEffect != null)
        {
            yield return new WaitForSeconds(0.5f);                       
        }
        ObjectFactory.SafeDestroy(gameObject);
    }
}
