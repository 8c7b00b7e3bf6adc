/*
 * Filter tab button: SetActive toggles only its selection highlight, not the button, and SetTitle
 * sets its label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LibraryFilterButton : MonoBehaviour
{
	[SerializeField]
	private Image selectImage;

	[SerializeField]
	private Text titleText;

	public void SetActive(bool isActive)
	{
		selectImage.gameObject.SetActive(isActive);
	}

	public void SetTitle(string title)
	{
		titleText.text = title;
	}
}
