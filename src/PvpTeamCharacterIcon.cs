/*
 * Holds an empty placeholder image and a thumbnail image for one team slot.
 */
using UnityEngine.UI;
using UnityEngine;

public class PvpTeamCharacterIcon : MonoBehaviour {

	[SerializeField]
	public Image m_EmptyImage;
	[SerializeField]
	public Image m_Thumbnail;
}
