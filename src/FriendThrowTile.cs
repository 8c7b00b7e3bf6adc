/*
 * A board tile that forwards a pointer release to BoardLogic.mThis.OnTouchMoveFriend with its
 * stored direction. SetData is expected before Start, because Start reads the direction and order
 * it stores. Sprites hidden in Awake appear after m_Order × 0.03 s, so tiles show one after
 * another.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FriendThrowTile : MonoBehaviour {
	public int x, y;
	int m_Order;
	MoveDirection m_MoveDir;

    PolygonCollider2D m_Coll;

	void Awake()
	{
		SpriteRenderer[] _renders = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer r in _renders)
			r.enabled = false;
	}

	void Start () {
		// A tile whose direction is None gets no trigger, so touching it does nothing.
		if(m_MoveDir !=MoveDirection.None){
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerUp;
			entry.callback.AddListener(OnTouch);
			
			EventTrigger trigger = gameObject.GetOrAddComponent<EventTrigger>();
			trigger.triggers.Add(entry);
		}
		
		LeanTween.delayedCall(m_Order * 0.03f, ()=>{
			SpriteRenderer[] _renders = gameObject.GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer r in _renders)
				r.enabled = true;
		});
	}

    public void SetData(MoveDirection _dir, int x, int y, int _orderIndex =0 )
    {
		this.x = x;
		this.y = y;
        m_MoveDir = _dir;
		m_Order = _orderIndex;

		float _offsetY = -12;
		m_Coll = gameObject.GetOrAddComponent<PolygonCollider2D>();
		// This is a diamond 128 wide and 50 tall, shifted down 12, with its top at y 20 and its
		// bottom at y -30.
		Vector2[] _points = new Vector2[4]{new Vector2(0, +32 + _offsetY),new Vector2(+64, +7 + _offsetY),new Vector2(0, -18 + _offsetY),new Vector2(-64, +7 + _offsetY)};
		m_Coll.pathCount = 1;
		m_Coll.points = _points;

		transform.localPosition = TileObject.GetTile3DPos(x,y);
		gameObject.name = "TileObject (" + x + ", " + y + ")";
    }

	public void OnTouch(BaseEventData _data)
	{
		BoardLogic.mThis.OnTouchMoveFriend(m_MoveDir);
	}

	/// <summary>
	/// Disabling the collider stops pointer events from reaching this tile.
	/// </summary>
	public void TouchBlock()
	{
		m_Coll.enabled = false;
	}



}
