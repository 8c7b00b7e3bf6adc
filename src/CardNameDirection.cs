/*
 * Shows a card's name and description as text on the direction UI canvas, placed at the screen
 * points of given world positions. It fades in for 0.2 s, holds for 1.5 s, fades out for 0.2 s and
 * then destroys itself. The chained setters only store values, and Start converts them to canvas
 * positions, so they must be called before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardNameDirection : MonoBehaviour
{
	[SerializeField]
	private Text m_NameText = null;
	[SerializeField]
	private Text m_DescText = null;

	private Camera m_worldCam = null;
	private Vector3 m_NameWorldPos;
	private Vector3 m_DescWorldPos;

	public CardNameDirection SetWorldCamera(Camera _cam)
	{
		m_worldCam = _cam;
		return this;
	}

	public CardNameDirection SetName(Vector3 worldPos, string _name)
	{
		if (m_NameText != null)
		{
			m_NameWorldPos = worldPos;
			m_NameText.text = _name;
		}
		return this;
	}
	public CardNameDirection SetDesc(Vector2 worldPos, string _desc)
	{
		if (m_DescText != null)
		{
			// The Vector2 parameter is widened, so the stored z is 0.
			m_DescWorldPos = worldPos;
			m_DescText.text = _desc;
		}
		return this;
	}
	void Start()
	{
		MonoSingle<DirectionUICanvas>.mThis.transform.AddChild(gameObject);
		RectTransform parentRect = MonoSingle<DirectionUICanvas>.mThis.transform as RectTransform;
		if (m_NameText != null)
		{
			m_NameText.rectTransform.anchoredPosition = GameExtendsMethod.WorldToCanvasPosition(parentRect, m_worldCam, m_NameWorldPos);
		}
		if (m_DescText != null)
		{
			m_DescText.rectTransform.anchoredPosition = GameExtendsMethod.WorldToCanvasPosition(parentRect, m_worldCam, m_DescWorldPos);
		}
		// Alpha starts at 0 so nothing shows before the first tween update.
		gameObject.GetOrAddComponent<CanvasGroup>().alpha = 0;
		LeanTween.value(gameObject, 0, 1, 0.2f).setDelay(0).setOnUpdate((float x) => { gameObject.GetOrAddComponent<CanvasGroup>().alpha = x; })
				.setOnComplete(() =>
				{
					LeanTween.value(gameObject, 1, 0, 0.2f).setDelay(1.5f).setOnUpdate((float x) => { gameObject.GetOrAddComponent<CanvasGroup>().alpha = x; })
						.setOnComplete(() =>
						{
							Destroy(gameObject);
						});
				});
	}
}
