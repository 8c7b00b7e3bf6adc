/*
 * Lets the player pick a quantity between 1 and a maximum with minus and plus buttons, and shows
 * the count, the maximum and the total price. SetData sets the range and the unit price and should
 * be called before the buttons are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuantityCounter : MonoBehaviour {

	[SerializeField] private Text m_CurrentCountText;
	[SerializeField] private Text m_MaxCountText;
	[SerializeField] private Text m_PriceText;

	[SerializeField] private TouchableButton m_LeftButton;
	[SerializeField] private TouchableButton m_RightButton;

	private int m_ItemMax;
	private int m_CurrentCount;
	private int m_PricePerOne;

	public int CurrentPrice 
	{
		get {
			// For example, 3 items at 250 each gives 750.
			return m_CurrentCount * m_PricePerOne;
		}
	}
	public int CurrentCount
	{
		get { 
			return m_CurrentCount; 
		}
		set { 

			// The value is clamped to the range from 1 to the maximum, so pressing minus at 1 or
			// plus at the maximum leaves the count unchanged.
			value = Mathf.Clamp(value, 1, m_ItemMax);

			m_CurrentCount = value; 
			 
		}
	}

	void Start () 
	{
		m_LeftButton.onTouchAction = Minus;
		m_RightButton.onTouchAction = Plus;
	}

	void Minus()
	{
		CurrentCount--;
		TextUpdate();
	}

	void Plus()
	{
		CurrentCount++;
		TextUpdate();
	}

	public void SetData(int _ItemMax, int _PricePerOne)
	{

		m_ItemMax = _ItemMax;
		m_PricePerOne = _PricePerOne;
		m_MaxCountText.text = string.Format("/ {0}", m_ItemMax);

		// The field is set directly, which resets the count to 1 without going through the clamp.
		m_CurrentCount = 1; TextUpdate();
	}

	private void TextUpdate()
	{
		if(m_CurrentCountText != null)
		{
			m_CurrentCountText.text = m_CurrentCount.ToString();
		}

		if(m_PriceText != null)
		{
			// Formatted with group separators, for example 12500 as "12,500".
			m_PriceText.text = string.Format("{0:#,##0}", CurrentPrice);
		}
	}
}
