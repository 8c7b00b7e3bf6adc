/*
 * Shows a dice number. On start, if the image is assigned, it slides from its starting anchored y
 * to 0 over 0.2 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiceResultTextDirection : MonoBehaviour
{
	#region Members
	public Text m_DiceText;
	public RectTransform m_ExcellentTextImage;
	#endregion

	#region Monobehaviour Methods
	void Start()
	{
		if(m_ExcellentTextImage != null)
		{
			LeanTween.value(this.gameObject, m_ExcellentTextImage.anchoredPosition.y, 0.0f, 0.2f)
			               .setEase(LeanTweenType.easeInOutExpo)
						   .setOnUpdate((float x)=>
			               {
				               var pos = m_ExcellentTextImage.anchoredPosition;
				               pos.y = x;
				               m_ExcellentTextImage.anchoredPosition = pos;
			               });
		}
	}
	#endregion

	#region Public Methods
	public DiceResultTextDirection SetDiceNum(int _num)
    {
        m_DiceText.text = _num.ToString();
        // Returns itself, so the call can be chained right after creation.
        return this;
    }

    #endregion
}
