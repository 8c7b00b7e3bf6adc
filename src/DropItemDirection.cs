/*
 * Flies a dropped-item sprite from its spawn point to a UI target, then destroys itself. Init,
 * SetTime and SetTargetScale return the instance so they can be chained before Go. Go starts one
 * of two coroutines and returns it, or returns null for None. The battle pattern first hops to a
 * random nearby point and pauses. Both patterns then fly while recomputing the target's screen
 * position each frame, so a moving target is still reached.
 */
using System.Collections;
using UnityEngine;

public class DropItemDirection : MonoBehaviour
{
	public enum DirectionType
	{
		None,
		PatternDungeon,
		PatternBattle,
	}

	private SpriteRenderer m_SpriteRenderer;
	private Transform m_TargetTrans;
	private System.Action m_EndAction;

	private float m_Time = 0.5f;
	private float m_TargetScale = 1.0f;

	void Awake()
	{
		m_SpriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
	}

    public DropItemDirection Init(Vector3 startPos, Transform _TargetTrans, Sprite _sprite)
	{
		transform.position = startPos;
		m_TargetTrans = _TargetTrans;

		if ( _sprite != null
&& m_SpriteRenderer != null )
		{
			m_SpriteRenderer.sprite = _sprite;
		}

		return this;
	}

	public DropItemDirection SetTime(float _time = 0.5f)
	{
		m_Time = _time;
		return this;
	}

	public DropItemDirection SetTargetScale(float _fScale = 1.0f)
	{
		m_TargetScale = _fScale;
		return this;
	}

	public Coroutine Go(DirectionType _pattern, System.Action _endAction = null )
	{
		m_EndAction = _endAction;
		gameObject.SetLayerAll("UIEffect");
		if( _pattern == DirectionType.PatternDungeon )
		{
			return StartCoroutine(PatternDungeon());
		}
		else if ( _pattern == DirectionType.PatternBattle )
		{
			return StartCoroutine(PatternBattle());
		}
		return null;
	}

	IEnumerator PatternDungeon()
	{
		var canvas = GameExtendsMethod.FindParentCanvas(m_TargetTrans);
		var cam = MonoSingle<UIEffectCamera>.mThis.GetComponent<Camera>();

		// Positions are converted through the UI effect camera so the lerp runs in that camera's
		// world space.
		Vector3 StartPos = cam.ScreenToWorldPoint(transform.GetScreenPosition(cam));
		LeanTween.scale(gameObject, Vector3.one * m_TargetScale, 1.0f);
		LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setEase(LeanTweenType.easeOutExpo).setOnUpdate(
			( float x ) =>
			{
				var screenPos = m_TargetTrans.GetScreenPosition(canvas.worldCamera );
				var targetPositon = cam.ScreenToWorldPoint(screenPos);
				transform.position = Vector3.Lerp(StartPos, targetPositon, x);
			}
		);

		// isTweening covers every tween on this object, including the scale tween, so the loop
		// waits for both before destroying.
		while( LeanTween.isTweening(gameObject))
		{
			yield return null;
		}
		Destroy(gameObject);

		if (m_EndAction != null)
		{
			m_EndAction();
		}
	}

	IEnumerator PatternBattle()
	{
		var targetPos = transform.position;
		// Moves 100 to 200 units left and up to 100 units up or down; the hop height equals the
		// straight distance to that point.
		targetPos.x += Random.Range(-100f, -200);
		targetPos.y += Random.Range(-100f, 100);

		float fDistance = Vector3.Distance(transform.position, targetPos);
		yield return StartCoroutine(JumpMoveToRoutine(targetPos, fDistance, 0.2f));
		yield return new WaitForSeconds(1.0f);

		var canvas = GameExtendsMethod.FindParentCanvas(m_TargetTrans);
		var cam = MonoSingle<UIEffectCamera>.mThis.GetComponent<Camera>();

		Vector3 StartPos = cam.ScreenToWorldPoint(transform.GetScreenPosition(cam));
		LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setEase(LeanTweenType.easeOutExpo).setOnUpdate(
			( float x ) =>
			{
				var screenPos = m_TargetTrans.GetScreenPosition(canvas.worldCamera);
				targetPos = cam.ScreenToWorldPoint(screenPos);
				transform.position = Vector3.Lerp(StartPos, targetPos, x);
			}
		);

		while( LeanTween.isTweening(gameObject))
		{
			yield return null;
		}

		// Unlike the dungeon pattern, the end action runs before the object is destroyed.
		if (m_EndAction != null)
		{
			m_EndAction();
		}

		Destroy(gameObject);
	}

	IEnumerator JumpMoveToRoutine(Vector3 _targetPos, float _middleHight, float _time)
	{
		// With 0.2 seconds, x moves linearly for 0.2 seconds while y eases up for 0.1 seconds,
		// then down for 0.1 seconds.
		float fHalfTime = _time * 0.5f;

		Vector3 VectorCenterPos = transform.position + (_targetPos - transform.position) * 0.5f;
		VectorCenterPos.y += _middleHight;

		// UpdatePoint is shared by the closures, so the x and y tweens each write one axis without
		// undoing the other.
		Vector3 UpdatePoint = transform.position;
		LeanTween.value(gameObject, transform.position.x, _targetPos.x, _time).setOnUpdate
		(
			(float x) =>
			{
				UpdatePoint.x = x;
				transform.position = UpdatePoint;
			}
		);
		LeanTween.value(gameObject, transform.position.y, VectorCenterPos.y, fHalfTime).setEase(LeanTweenType.easeOutQuart).setOnUpdate
		(
			(float x ) =>
			{
				UpdatePoint.y = x;
				transform.position = UpdatePoint;
			}
		).setOnComplete( () => { LeanTween.value(gameObject, transform.position.y, _targetPos.y, fHalfTime).setEase(LeanTweenType.easeInQuart).setOnUpdate
			(
				(float x) =>
				{
					UpdatePoint.y = x;
					transform.position = UpdatePoint;
				}
			);
		});
		// This tween has no update callback and moves nothing; it only keeps isTweening true for
		// the full time.
		LeanTween.value(gameObject, transform.position, _targetPos, _time);

		while( LeanTween.isTweening(gameObject) )
		{
			yield return null;
		}
	}
}
