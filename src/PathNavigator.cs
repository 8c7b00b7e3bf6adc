/*
 * Fades a set of path marker objects in and out and ties their lifetime to one controller object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetNodePathList
{
	public Node targetNode;

	public List<NeedDicePath> pathList = new List<NeedDicePath>();

}

public class PathNavigater : MonoBehaviour
{
	private List<GameObject> m_PathNavigate = new List<GameObject>();

	/// <summary>
	/// The fade-in tween is attached to the new object, so Hide can cancel it through that object.
	/// </summary>
	public static PathNavigater Create( List<GameObject> _PathNavigate, float _showTime )
	{
		GameObject copy = new GameObject("PathNavigater");

		PathNavigater mono = copy.AddComponent<PathNavigater>();

		mono.m_PathNavigate = _PathNavigate;

		var renderers = _PathNavigate.GetComponentsAll<SpriteRenderer>();

		renderers.SetAlpha(0f);

		LeanTween.value(copy, 0f, 1f, _showTime).setOnUpdate( (float alpha) => {
			renderers.SetAlpha(alpha);
		});

		return mono;
	}

	/// <summary>
	/// Cancels any fade-in still running, starts again from full alpha, fades to 0 and then
	/// destroys itself.
	/// </summary>
	public void Hide( float _time )
	{
		LeanTween.cancel(gameObject);

		var renderers = m_PathNavigate.GetComponentsAll<SpriteRenderer>();

		renderers.SetAlpha(1f);

		LeanTween.value(gameObject, 1f, 0f, _time).setOnUpdate( (float alpha) => {
			renderers.SetAlpha(alpha);

		}).setOnComplete(()=>{
			Destroy(gameObject);
		});
	}

	/// <summary>
	/// Destroying the controller also destroys every marker it was given.
	/// </summary>
	void OnDestroy()
	{
		for( int i = 0; i < m_PathNavigate.Count; i++ )
			Destroy(m_PathNavigate[i]);

		m_PathNavigate.Clear();
	}
}
