/*
 * Pops up a skill's level, name and description at a given position, grows its background to fit
 * the text, and scales away after 1.5 seconds or when touched.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSkillSpeechPopup : MonoBehaviour
{
	[SerializeField]
	private Button 		thisButton;
	[SerializeField]
	private RectTransform bgRectTransform;
	[SerializeField]
	private Text		nameText;
	[SerializeField]
	private Text		infoText;
	
	private float		_originalInfoHeight;
	
	public void SetData(Vector3 position, SimulationActiveSkill skill)
	{
		// This is measured before the new description is set, so the difference from the new
		// height is how much the background must grow; 40 before and 100 after adds 60.
		_originalInfoHeight = infoText.preferredHeight;
		nameText.text = string.Format("{0}{1} {2}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), skill.Level, skill.SkillData.name);
		infoText.text = skill.SkillData.desc;
		
		InitUI(position);
		
		Invoke("Hide", 1.5f);
	}
	
	private void InitUI(Vector3 position)
	{
		float addY = infoText.preferredHeight - _originalInfoHeight;
		bgRectTransform.SetSizeDeltaY(bgRectTransform.sizeDelta.y + addY);
		bgRectTransform.SetLocalPosXY(position.x, position.y);
		gameObject.transform.SetAsLastSibling();
		bgRectTransform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		gameObject.SetActive(true);
		
		LeanTween.scale (bgRectTransform.gameObject, new Vector3 (1, 1, 1), 0.1f);
	}
	
	public void TouchThisButton()
	{
		Hide();
	}
	
	private void Hide()
	{
		LeanTween.scale (bgRectTransform.gameObject, new Vector3 (0, 0, 0), 0.1f).setOnComplete(() =>
		{
			gameObject.SetActive(false);
		});
	}
}
