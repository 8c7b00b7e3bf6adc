/*
 * Fills in and positions a speech bubble describing one of the player's active skills, with level,
 * name, description and skill point; the back button hides the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LibrarySkillInfoSpeech : MonoBehaviour
{
	[SerializeField]
	private GameObject speechGameObject;

	[SerializeField]
	private Text levelText;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text descText;

	[SerializeField]
	private Text poinText;

	public void SetData(int skillId, Vector3 position)
	{
		LDHandler.User mPlayUser = LDHandler.Inst.m_PlayUser;
		_Datatable.Skill skillData = mPlayUser.ActiveSkills[skillId].SkillData;
		// Takes x and y from the given point but keeps the bubble's own z.
		speechGameObject.transform.position = new Vector3(position.x, position.y, speechGameObject.transform.position.z);
		levelText.text = $"{TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL)}{mPlayUser.ActiveSkills[skillId].Level.ToString()}";
		nameText.text = skillData.name;
		descText.text = skillData.desc;
		// The skill point is shown after a fixed, untranslated label.
		poinText.text = "[Rage] " + mPlayUser.ActiveSkills[skillId].SkillPoint.ToString();
	}

	private void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void TouchBackButton()
	{
		Hide();
	}
}
