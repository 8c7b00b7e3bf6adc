/*
 * Wraps the Spine SkeletonAnimation on the same object, cached in Awake. Animations are played,
 * queued and timed on track 0, and the methods also set skins and renderer sorting. Bone lookups
 * by name go through a SkeletonUtility that is added on first access and spawns follower children
 * for the skeleton's bones. FindNode and the Shadow setter both depend on that hierarchy, and the
 * shadow object is parented under its "shadow" node.
 */
using UnityEngine;
using Spine.Unity;

public class SpineData : MonoBehaviour
{
	Transform m_Trans = null;
	Transform m_ShadowNode = null;
	GameObject m_Shadow = null; 
    protected SkeletonAnimation m_SkelAnimation = null;

	SkeletonUtility m_Utility = null;

	public GameObject Shadow
	{
		get { return m_Shadow; }
		set {
			if (m_ShadowNode == null)
			{
				// The "shadow" node is looked up only on the first assignment and then cached for
				// later ones.
				m_ShadowNode = FindNode("shadow");
			}

			if (m_ShadowNode == null)
			{
				Debug.LogError("Shadow Bone Not Exist.");
			}

			if (value != null)
			{
				m_ShadowNode.AddChild( value );
				value.transform.localScale = new Vector3(100f, 100f, 100f);
			}

			m_Shadow = value;
		}
	}

    public SkeletonAnimation SkelAni
    {
        get { return m_SkelAnimation; }
        set { m_SkelAnimation = value; }
    }

	void Awake()
	{
		m_SkelAnimation = this.GetComponent<SkeletonAnimation>();
		m_Trans = this.transform;
	}

	public SkeletonUtility Utility
	{
		get
		{
			if (m_Utility == null)
			{
				// GetOrAddComponent reuses an existing SkeletonUtility, and the follower hierarchy
				// is spawned once here.
				m_Utility = this.gameObject.GetOrAddComponent<SkeletonUtility>();

				// Spawn meta children based on existing bones.
				m_Utility.SpawnHierarchy(SkeletonUtilityBone.Mode.Follow, true, true, true);
			}

			return m_Utility;
		}
	}

	public Transform FindNode(string _name)
	{
		// Going through Utility means the first FindNode call creates the bone hierarchy before
		// searching it.
		return Utility.boneRoot.transform.FindInAllChilds(_name);
	}

	public void SetSkin(string _skinName)
	{
        m_SkelAnimation.skeleton.SetSkin(_skinName);
	}    

    public void SetAniSpeed(float _speed)
    {
        m_SkelAnimation.timeScale = _speed;
    }

	public Spine.Bone FindBone(string _boneName)
	{
		return m_SkelAnimation.skeleton.FindBone(_boneName);
	}

	public bool PlayAni( string _name, bool bLoop = true, bool _reset = true)
    {
		// An unknown name returns false and leaves the current animation unchanged.
		Spine.Animation anim = m_SkelAnimation.skeleton.data.FindAnimation(_name);

		if( anim != null )
        {
			if( _reset == true )
			{
				m_SkelAnimation.state.SetAnimation(0, _name, bLoop);
			}
			else
			{
				// With _reset false, the animation is set only when the state's string form
				// differs from the name.
				if( m_SkelAnimation.state.ToString().Equals(_name) == false )
				{
					m_SkelAnimation.state.SetAnimation(0, _name, bLoop);
				}
			}
			
			return true;
		}

		return false;
	}
	
	public void SetSortLayer(string _name)
	{        
		m_SkelAnimation.GetComponent<Renderer>().sortingLayerName = _name;        
    }

	public void SetOrderInLayer(int _order)
	{        
		m_SkelAnimation.GetComponent<Renderer>().sortingOrder = _order;
    }

	public float GetAniDurationTime( string _name)
	{
		Spine.Animation anim = m_SkelAnimation.skeleton.data.FindAnimation(_name);	

		if( anim != null )
		{
			return anim.duration;
		}

		// A missing animation gives 0, the same as a zero-length one.
		return 0f;
	}
    
	public bool IsPlayAni(string _type)
	{
		return m_SkelAnimation.state.ToString().Equals(_type);
	}

	public bool AddAni(string _name, bool bLoop, float delay = 0f)
	{
		Spine.Animation anim = m_SkelAnimation.skeleton.data.FindAnimation(_name);

		if( anim != null )
		{        
			// Queues after the current entries on track 0, starting delay seconds later.
			m_SkelAnimation.state.AddAnimation(0, _name, bLoop, delay);
			return true;
		}
		return false;
	}
}
