/*
 * Plays a slide-and-fade on each enable. The object starts 100 units right and transparent, eases
 * to x 0 and full opacity over 0.5 s, holds for 1.5 s, then eases to x -100 while fading out.
 */
using UnityEngine;

public class FriendThrowTextDirection : MonoSingle<FriendThrowTextDirection> {
	CanvasGroup m_Group;

	protected override void Awake()
	{
		base.Awake();
		// Awake runs before OnEnable, so the CanvasGroup that the alpha tweens drive already
		// exists.
		m_Group = gameObject.GetOrAddComponent<CanvasGroup>();
	}

	void OnEnable()
	{
		float _dulation = 0.5f;
		m_Group.alpha = 0;
		transform.localPosition = new Vector3(100, transform.localPosition.y, transform.localPosition.z);
		LeanTween.moveLocalX(gameObject, 0, _dulation).setEase(LeanTweenType.easeInOutExpo);
		LeanTween.value(gameObject, 0, 1, _dulation).setEase(LeanTweenType.easeInOutExpo).setOnUpdate((float x)=>{
			m_Group.alpha = x;
		}).setOnComplete (()=>{
			LeanTween.delayedCall(gameObject, 1.5f, ()=>{
				LeanTween.moveLocalX(gameObject, -100, _dulation).setEase(LeanTweenType.easeInOutExpo);
				LeanTween.value(gameObject, 1, 0, _dulation).setEase(LeanTweenType.easeInOutExpo).setOnUpdate((float x)=>{
					m_Group.alpha = x;
				});
			});
		});
	}

	void OnDisable()
	{
		// Cancels pending tweens and the delayed call, so the next enable starts from a clean
		// state.
		LeanTween.cancel(gameObject);
	}
}
