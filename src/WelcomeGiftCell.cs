/*
 * Cell of the daily welcome gift board that shows one day's reward. It reads its row from the
 * welcome gift table by id and fills the thumbnail, name and rank. It then picks one of three
 * looks by comparing its id with reciveId. Earlier days show as received. The matching day plays
 * the receive animation, and later days show a spinning background.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeGiftCell : MonoBehaviour {
	[SerializeField] private Image thumbImage;
	[SerializeField] private Image checkImage;
	[SerializeField] private Image reciveImage;
	[SerializeField] private Image effectImage;
	[SerializeField] private Image bgEffectImage;
	[SerializeField] private Text dayText;
	[SerializeField] private Text rankText;
	[SerializeField] private Text nameText;

	public void SetData(int myId, int reciveId, ISceneLogic scene)
	{
		var data = Datatable.Inst.dtWelcomeGift[myId];
		this.thumbImage.sprite = scene.GetSprite(data.rewardThumb);
		this.nameText.text = data.rewardThumbText;
		// Equipment shows its own level. A recipe shows the level of the item it crafts. Other
		// rewards show no rank.
		switch ((RewardType)data.rewardType)
		{
			case RewardType.equip:
				this.rankText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK) + " " + Datatable.Inst.dtItemEquip[data.id].level;
				break;
			case RewardType.recipe:
				this.rankText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK) + " " + Datatable.Inst.dtItemEquip[Datatable.Inst.dtItemRecipe[data.id].craftItemId].level;
				break;
			default:
				this.rankText.text = string.Empty;
				break;
		}
		this.effectImage.gameObject.SetActive(false);
		// Earlier days are already received, so only the marks are shown and the day text is left
		// as it is.
		if (myId < reciveId)
		{
			this.checkImage.gameObject.SetActive(true);
			this.reciveImage.gameObject.SetActive(true);
		}
		else if(myId == reciveId)
		{
			this.dayText.text = Datatable.Inst.dtUIText.GetML(TextConst.HOME_NEWUSERGIFT_DAY) + " " + data.day;
			this.checkImage.gameObject.SetActive(false);
			this.reciveImage.gameObject.SetActive(false);
			// After 0.3s an effect is attached to the thumbnail: Get02 for id 6 and Get01 for
			// every other id. A sound plays, and 1.5s later the cell turns edge-on around Y. The
			// received marks are switched on out of sight, the cell turns back and the stamp plays
			// 0.1s later.
			LeanTween.delayedCall(this.gameObject, 0.3f, () => {
				if (myId == 6)
				{
					this.thumbImage.AddChild(Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WelcomeGifts_Get02));
				}
				else
				{
					this.thumbImage.AddChild(Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WelcomeGifts_Get01));
				}
				Sounds.Play(Strings.Sound.se_ui_promotion_start);
				LeanTween.delayedCall(this.gameObject, 1.5f, () => {
					LeanTween.rotateY(this.gameObject, 90f, 0.1f).setOnComplete(()=> {
						this.reciveImage.gameObject.SetActive(true);
						this.checkImage.gameObject.SetActive(true);
						LeanTween.rotateY(this.gameObject, 0f, 0.1f);
						LeanTween.delayedCall(this.gameObject, 0.1f, () => {
							ShowStamp();
						});
					});
				});
			});
		}
		else
		{
			this.dayText.text = Datatable.Inst.dtUIText.GetML(TextConst.HOME_NEWUSERGIFT_DAY) + " " + data.day;
			this.thumbImage.color = Color.white;
			this.checkImage.gameObject.SetActive(false);
			this.reciveImage.gameObject.SetActive(false);
			// The background effect turns 180 degrees every 3s and repeats forever (-1).
			LeanTween.rotateZ(this.bgEffectImage.gameObject, 180f, 3).setRepeat(-1);
		}

	}

	/// <summary>
	/// The stamp starts at 2.3 times its size and drops to 1 in 0.2s, and then the check mark
	/// appears. It then grows to 1.5 while fading out over 0.4s and is hidden at the end.
	/// </summary>
	public void ShowStamp()
	{
		Sounds.se_ui_stamp();
		this.effectImage.rectTransform.localScale = new Vector3(2.3f, 2.3f, 1f);
		this.effectImage.gameObject.SetActive(true);
		LeanTween.scale(this.effectImage.rectTransform, new Vector3(1f, 1f, 1f), 0.2f).setOnComplete(()=> {
			this.checkImage.gameObject.SetActive(true);
			LeanTween.scale(this.effectImage.rectTransform, new Vector3(1.5f, 1.5f, 1f), 0.4f);
			LeanTween.alpha(this.effectImage.rectTransform, 0f, 0.4f).setOnComplete(() => {
				this.effectImage.gameObject.SetActive(false);
			});
		});
	}
}
