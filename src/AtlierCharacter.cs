/*
 * Fills a character speech panel and moves the notice text down by however much taller the comment
 * is than a one-line measure, so the two don't overlap.
 */
using UnityEngine;
using UnityEngine.UI;

public class AtlierCharacter : _UI
{
	[SerializeField] private Text characterNameText;
	[SerializeField] private Text characterCommnetText;
	[SerializeField] private Text noticeText;
	[SerializeField] private Image characterImage;
	private float _originalPositionY = -1000;

	public void SetData(string atlasName, string spriteName, string characterName, string characterComment,string notice)
	{
		if(string.IsNullOrEmpty(atlasName) == false && string.IsNullOrEmpty(spriteName) == false)
			characterImage.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite(atlasName, spriteName);
		characterCommnetText.text = "test";
		// Height of a single placeholder line, used as the baseline.
		float temp = characterCommnetText.preferredHeight;
		characterNameText.text = characterName;
		characterCommnetText.text = characterComment;
		// -1000 means the notice's starting Y has not been read yet, so later calls shift from the
		// original spot instead of stacking.
		if (_originalPositionY == -1000)
			_originalPositionY = noticeText.transform.localPosition.y;
		// Example: a baseline of 30 and a comment of 90 move the notice 60 below its start.
		temp = characterCommnetText.preferredHeight - temp;
		noticeText.transform.SetLocalPosY(_originalPositionY-temp);
		noticeText.text = notice;
	}
}
