/*
 * Shows one active skill's thumbnail as a button; a tap sends the skill id and the speech anchor's
 * world position to the callback and plays a click sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LibrarySkillCell : MonoBehaviour
{
	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private Button skillButton;

	[SerializeField]
	private GameObject speechPosition;

	public void SetData(int skillId, int index, ISceneLogic scene, Action<int, Vector2> cb)
	{
		LDHandler.User mPlayUser = LDHandler.Inst.m_PlayUser;
		_Datatable.Skill skillData = mPlayUser.ActiveSkills[skillId].SkillData;
		string content = skillData.thumbnail;
		thumbImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(content), GameExtendsMethod.GetSpriteName(content));
		// Clearing first stops a reused cell from stacking handlers from earlier SetData calls.
		skillButton.onClick.RemoveAllListeners();
		skillButton.onClick.AddListener(delegate
		{
			if (cb != null)
			{
				cb(skillId, speechPosition.transform.position);
			}
			Sounds.click();
		});
	}
}
