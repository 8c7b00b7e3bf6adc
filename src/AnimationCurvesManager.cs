/*
 * Holds shared animation curves on a prefab instance that Curves creates on first access and
 * reuses afterwards, recreating it once destroyed.
 */
using UnityEngine;

public class AnimationCurves : MonoSingle<AnimationCurves>
{
	public AnimationCurve DamageTextZoomValue;
	void Start()
	{
	}
}

public class AnimationCurvesManager : Singleton<AnimationCurvesManager>
{
	private AnimationCurves m_Curves;

	public AnimationCurves Curves
	{
		get
		{
			if (m_Curves == null)
			{
				m_Curves = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIPrefab, "AnimationCurves")).GetComponent<AnimationCurves>();
			}
			return m_Curves;
		}
	}
}
