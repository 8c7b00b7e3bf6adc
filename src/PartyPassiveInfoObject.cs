/**

   페이지: Party Edit

   파티 패시브 UI Object

 **/

using UnityEngine;
using UnityEngine.UI;

public class PartyPassiveInfoObject : MonoBehaviour
{
	[SerializeField]
	private Image[] images;

	[SerializeField]
	private Text[] texts;

	/// <summary>
	/// Requires exactly six values, and images and texts need at least six entries. Any other
	/// length logs a warning and leaves the display as it was. A value at or below zero is grayed
	/// and shows "0%", or "0" at index 5.
	/// </summary>
	public void SetData(double[] values)
	{
		if (values.Length != 6)
		{
			Debug.LogWarning("invalid doubles!!");
			return;
		}

		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] <= 0f)
			{
				images[i].color = Color.gray;
				texts[i].color = Color.gray;
				if (i == 5)
				{
					texts[i].text = "0";
				}
				else
				{
					texts[i].text = "0%";
				}
			}
			else
			{
				images[i].color = Color.white;
				texts[i].color = Color.white;
				if (i == 5)
				{
					texts[i].text = ((int)values[i]).ToString();
				}
				else
				{
					// Indices 0–4 are fractions rounded up to a whole percent, e.g. 0.123 → 12.3 →
					// "13%". Index 5 is truncated to an integer, e.g. 2.9 → "2".
					texts[i].text = string.Format("{0}%", Mathf.CeilToInt((float)values[i] * 100f));
				}
			}
		}
	}
}
