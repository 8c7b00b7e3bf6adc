/*
 * Holds six image and text pairs and a grey disable colour. Init has no body, so nothing in this
 * class reads or changes them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DormPartyPassiveSkillObject : MonoBehaviour
{
	[SerializeField]
	private Image goldRewardImage;

	[SerializeField]
	private Image goldAppearImage;

	[SerializeField]
	private Image boxAppearImage;

	[SerializeField]
	private Image rareBoxAppearImage;

	[SerializeField]
	private Image trapMissImage;

	[SerializeField]
	private Image trapDmgDownImage;

	[SerializeField]
	private Text goldRewardText;

	[SerializeField]
	private Text goldAppearText;

	[SerializeField]
	private Text boxAppearText;

	[SerializeField]
	private Text rareBoxAppearText;

	[SerializeField]
	private Text trapMissText;

	[SerializeField]
	private Text trapDmgDownText;

	/// <summary>
	/// Grey at about 100/255 on each channel; alpha is 1 with this three-value constructor.
	/// </summary>
	private Color _disableColor = new Color(0.39215687f, 0.39215687f, 0.39215687f);

	public void Init()
	{
	}
}
