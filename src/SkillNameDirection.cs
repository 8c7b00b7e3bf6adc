/*
 * A popup showing a skill name and description. The setters return this so they can be chained
 * before Start runs. Start parents the popup to the target, fades a CanvasGroup in over 0.2s,
 * holds it for 2s, fades it out over 0.2s, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillNameDirection : MonoBehaviour 
{
	#region Member
	Transform m_targetTrans;

	[SerializeField] Text m_NameText;
	[SerializeField] Text m_DescText;
    #endregion

	#region Function
	public SkillNameDirection SetTarget(Transform _target)
	{
		m_targetTrans = _target;
		return this;
	}

	public SkillNameDirection SetName(string _name)
	{
		if (m_NameText != null)
		{
			m_NameText.text = _name;
		}
		return this;
	}

	public SkillNameDirection SetDesc(string _desc)
	{
		if (m_DescText != null )
		{
			m_DescText.text = _desc;
		}
		return this;
	}
	#endregion

	#region unity methods
	void Start () 
	{
		// SetTarget must be called before Start, because the target is used here without a check.
		m_targetTrans.AddChild (gameObject);
		gameObject.GetOrAddComponent<CanvasGroup> ().alpha = 0.0f;
		LeanTween.value (gameObject, 0f, 1f, 0.2f).setDelay (0f).setOnUpdate (
			(float x) => {
				gameObject.GetOrAddComponent<CanvasGroup> ().alpha = x;
			}).setOnComplete ( 
		      () => {
				LeanTween.value (gameObject, 1f, 0.0f, 0.2f).setDelay (2f).setOnUpdate (
					(float x) => {
						gameObject.GetOrAddComponent<CanvasGroup> ().alpha = x;
					}).setOnComplete ( 
						() => {		Destroy(gameObject); });
			});
	}
	#endregion
}
