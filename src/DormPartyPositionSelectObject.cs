/*
 * Row of position buttons for picking a party slot. Buttons hidden by DisableButton come back each
 * time the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class DormPartyPositionSelectObject : MonoBehaviour
{
	[SerializeField]
	private Button[] selectButtons;

	private void OnDisable()
	{
		Button[] array = selectButtons;
		foreach (Button obj in array)
		{
			obj.gameObject.SetActive(value: true);
		}
	}

	public void DisableButton(int index)
	{
		selectButtons[index].gameObject.SetActive(value: false);
	}
}
